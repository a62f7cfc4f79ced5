/*
 * Confirmation dialog built on the warning dialog: clicking the yes button runs the optional
 * OnConfirm callback, then closes the dialog.
 */
using System;
using Assets.Scripts.Network;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuDialogs
{
    public class UiConfirmDialogView : UiWarningDialogView {

        public GameObject YesButton;
        public	Action OnConfirm;

        protected override void OnInitialize() {
            base.OnInitialize();
            // Plain assignment replaces any click handler already set on YesButton.
            UIEventListener.Get(YesButton).onClick = YesButtonClicked;
        }

        private void YesButtonClicked(GameObject go) {
            if(OnConfirm!=null) {
                OnConfirm();
            }
            Close();
        }

    }
}
