/*
 * Shows an in-game load dialog whose load and back buttons both only close it.
 */
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models.Saves;
using Assets.Scripts.UI.MainMenuUi;
using Assets.Scripts.UI.MainMenuUi.MainMenuOthers;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiIngameLoadSaveView : UiBaseDialogView
    {
        public UiMenuButton LoadGameButton;
        public UiMenuButton BackButton;

        protected override void OnInitialize()
        {
            // Assigning with = replaces any click handlers already on these buttons instead of
            // adding to them.
            UIEventListener.Get(LoadGameButton.gameObject).onClick = LoadGameButtonClicked;
            UIEventListener.Get(BackButton.gameObject).onClick = BackButtonClicked;
        }

        public void LoadGameButtonClicked(GameObject go)
        {
            Close();
        }

        private void BackButtonClicked(GameObject go)
        {
            Close();
        }
    }
}
