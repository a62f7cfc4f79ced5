/*
 * Pages through the errors recorded in GameErrorsManager.GameErrors, one at a time. It shows the
 * total count, the 1-based position, and the error's condition and stack trace. Next and previous
 * wrap around at both ends. With no errors the buttons do nothing and a localized "no errors" text
 * is shown. The list is read again on every click, so errors added while the dialog is open are
 * included.
 */
using System.Collections.Generic;
using Controllers.MainManagers;
using Models;
using UI.UiBaseControllers;

using UnityEngine;

namespace UI.GameUi.GameDialogs
{
    public class UiIngameErrorsView : UiBaseDialogView
    {
        public GameObject CloseWindowButton;
        public GameObject NextErrorButton;
        public GameObject PrevErrorButton;

        public UILabel ErrorsCount;
        public UILabel CurrentError;
        public UILabel CurrentErrorType;
        public UILabel CurrentErrorDescription;

        /// <summary>
        /// Zero-based index into GameErrors; shown to the player as index plus one.
        /// </summary>
        private int _currentErrorId;
        
        protected override void OnInitialize()
        {
            base.OnInitialize();

            UIEventListener.Get(NextErrorButton).onClick += OnNextErrorClicked;
            UIEventListener.Get(PrevErrorButton).onClick += OnPrevErrorClicked;
            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;

            _currentErrorId = 0;

            RefreshErrorInfo();
        }
        
        private void OnNextErrorClicked(GameObject go)
        {
            List<GameErrorData> errors = GameErrorsManager.GameErrors;

            if (errors.Count > 0)
            {
                _currentErrorId++;

                // Wraps past the end: with 3 errors, index 2 becomes 3 and is reset to 0.
                if (_currentErrorId >= errors.Count)
                {
                    _currentErrorId = 0;
                }

                RefreshErrorInfo();
            }
        }

        private void OnPrevErrorClicked(GameObject go)
        {
            List<GameErrorData> errors = GameErrorsManager.GameErrors;

            if (errors.Count > 0)
            {
                _currentErrorId--;

                // Wraps below zero to the last error: with 3 errors, 0 becomes -1 and then 2.
                if (_currentErrorId < 0)
                {
                    _currentErrorId = errors.Count - 1;
                }

                RefreshErrorInfo();
            }
        }
        
        private void RefreshErrorInfo()
        {
            List<GameErrorData> errors = GameErrorsManager.GameErrors;

            if (errors.Count > 0)
            {
                ErrorsCount.text = Localization.Get("ui-errors_count") + ": " + errors.Count;
                // Adding 1 turns the zero-based index into a position counted from 1.
                CurrentError.text = Localization.Get("ui-current_error") + ": " + (_currentErrorId + 1);

                // The condition goes into the type label and the stack trace into the description.
                CurrentErrorType.text = errors[_currentErrorId].Condition;
                CurrentErrorDescription.text = errors[_currentErrorId].StackTrace;
            }
            else
            {
                ErrorsCount.text = string.Empty;
                CurrentError.text = string.Empty;
                // With an empty list, the type label carries the message and the other labels are
                // blanked.
                CurrentErrorType.text = Localization.Get("ui-no_errors");
                CurrentErrorDescription.text = string.Empty;
            }
        }

        private void OnCloseClicked(GameObject go)
        {
            // Restores the previous screen mode before closing.
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }
    }
}
