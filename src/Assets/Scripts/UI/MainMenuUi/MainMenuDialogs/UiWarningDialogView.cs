/*
 * Warning dialog that fills its title and text from show parameters. When the back button is
 * clicked, it runs the optional OnWindowClosedAction and then closes.
 */
using System;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuDialogs
{
    public class UiWarningDialogView : UiBaseDialogView {

        public GameObject BackButton;
        public UILabel TitleLabel;
        public UILabel WarningText;
        public Action OnWindowClosedAction;

        protected override void OnInitialize() {
            base.OnInitialize();
            UIEventListener.Get(BackButton).onClick = BackButtonClicked;
            if (ShowParams != null) {
                // The "text" and "title" keys are looked up in Localization, while "localizedText"
                // and "localizedTitle" are used as given. Because the ready-made keys are checked
                // second, they win when both are passed.
                if (ShowParams.ContainsKey("text")) {
                    WarningText.text = Localization.Get(ShowParams["text"] as string);
                }
                if (ShowParams.ContainsKey("localizedText")) {
                    WarningText.text = ShowParams["localizedText"] as string;
                }
                if (ShowParams.ContainsKey("title")) {
                    TitleLabel.text = Localization.Get(ShowParams["title"] as string);
                }
                if (ShowParams.ContainsKey("localizedTitle")) {
                    TitleLabel.text = ShowParams["localizedTitle"] as string;
                }
            }
        }

        private void BackButtonClicked(GameObject go) {
            // The callback runs before Close, so it runs while the dialog is still open.
            if(OnWindowClosedAction!=null) {
                OnWindowClosedAction();
            }
            Close();
        }

    }
}
