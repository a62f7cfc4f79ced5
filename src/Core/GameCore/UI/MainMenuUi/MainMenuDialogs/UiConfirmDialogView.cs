/*
 * Warning dialog whose Yes button runs the OnConfirm callback, if one is set, and then closes. The
 * click handler is assigned with =, so it replaces other handlers on that button's listener.
 */
using System;
using UnityEngine;

namespace UI.MainMenuUi.MainMenuDialogs
{
    public class UiConfirmDialogView : UiWarningDialogView
    {
        public GameObject YesButton;
        public Action OnConfirm;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            UIEventListener.Get(YesButton).onClick = YesButtonClicked;
        }

        void YesButtonClicked(GameObject go)
        {
            if (OnConfirm != null)
            {
                OnConfirm();
            }
            Close();
        }
    }
}
