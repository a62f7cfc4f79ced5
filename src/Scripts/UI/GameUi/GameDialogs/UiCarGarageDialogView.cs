/*
 * Shows a garage dialog with respawn and close buttons; respawn notifies the caller through
 * OnRespawnButtonClicked, and both buttons close the dialog.
 */
using System;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.GameUi.GameWidgets;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiCarGarageDialogView : UiBaseDialogView
    {
        /// <summary>
        /// Set by whoever opens the dialog; may be left null.
        /// </summary>
        public Action OnRespawnButtonClicked;
        [SerializeField] private GameObject _respawnButton;
        [SerializeField] private GameObject _closeButton;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            UIEventListener.Get(_respawnButton).onClick += OnRespawnClicked;
            UIEventListener.Get(_closeButton).onClick += OnCloseClicked;
        }

        private void OnRespawnClicked(GameObject go)
        {
            // The callback runs before Close, and with no subscriber the dialog simply closes.
            OnRespawnButtonClicked?.Invoke();
            Close();
        }
        
        private void OnCloseClicked(GameObject go)
        {
            Close();
        }
    }
}
