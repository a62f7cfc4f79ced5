/*
 * Dialog with a load button and a back button; both only close it.
 */
using Controllers;
using Controllers.MainManagers;
using Controllers.World;
using DG.Tweening;
using Models;
using UI.MainMenuUi.MainMenuOthers;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
    public class UiIngameLoadSaveView : UiBaseDialogView
    {
        public UiMenuButton LoadGameButton;
        public UiMenuButton BackButton;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Uses = rather than +=, so any handlers already on these buttons are replaced.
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
