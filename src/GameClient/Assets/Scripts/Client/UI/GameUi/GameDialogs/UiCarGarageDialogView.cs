/*
 * Dialog with a respawn button and a close button. Respawn notifies whoever set
 * OnRespawnButtonClicked and then closes, while close only closes.
 */
using System;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
    public class UiCarGarageDialogView : UiBaseDialogView
    {
        /// <summary>
        /// Set by the code that opens the dialog; if it is left null, a respawn click only closes
        /// the dialog.
        /// </summary>
        public Action OnRespawnButtonClicked;
        
        [SerializeField] 
        private GameObject _respawnButton;
        [SerializeField]
        private GameObject _closeButton;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            UIEventListener.Get(_respawnButton).onClick += OnRespawnClicked;
            UIEventListener.Get(_closeButton).onClick += OnCloseClicked;
        }

        private void OnRespawnClicked(GameObject go)
        {
            // Invoked before Close, so the callback runs while the dialog is still open.
            OnRespawnButtonClicked?.Invoke();
            Close();
        }

        private void OnCloseClicked(GameObject go)
        {
            Close();
        }
    }
}
