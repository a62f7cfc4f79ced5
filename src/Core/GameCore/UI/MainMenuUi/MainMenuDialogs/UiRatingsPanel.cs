/*
 * Dialog whose only control is an exit button that closes it. The handler is assigned with =, so
 * it replaces earlier handlers on that listener.
 */
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.MainMenuUi.MainMenuDialogs
{
    public class UiRatingsPanel : UiBaseDialogView
    {
        public GameObject ExitButton;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            UIEventListener.Get(ExitButton).onClick = ExitButtonClicked;
        }

        private void ExitButtonClicked(GameObject go)
        {
            Close();
        }
    }
}
