/*
 * A dialog whose only behavior is closing itself when its OK button is clicked.
 */
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World;
using Models.Interactive.Interfaces;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
    public class UiAfterDeathDialog : UiBaseDialogView
    {
        public GameObject OkButton;

        protected override void OnInitialize()
        {
            // Uses = rather than +=, so it replaces any click handler already on the button.
            UIEventListener.Get(OkButton).onClick = OkButtonClicked;
        }

        void OkButtonClicked(GameObject go)
        {
            Close();
        }
    }
}
