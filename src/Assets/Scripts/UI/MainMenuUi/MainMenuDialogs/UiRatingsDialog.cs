/*
 * A dialog whose only control, the exit button, closes it; the click handler is assigned, so it
 * replaces any other handler on that button.
 */
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuDialogs
{
    public class UiRatingsPanel : UiBaseDialogView {
        public GameObject ExitButton;

        protected override void OnInitialize() {
            UIEventListener.Get(ExitButton).onClick = ExitButtonClicked;
        }

        private void ExitButtonClicked(GameObject go) {
            Close();
        }
    }
}
