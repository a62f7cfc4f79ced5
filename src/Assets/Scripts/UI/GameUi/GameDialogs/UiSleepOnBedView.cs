/*
 * Dialog for sleeping in a bed. A scroll bar picks a number of hours from 1 to 12, and its change
 * handler updates the hour and price labels. The skip button passes the chosen hours to
 * SkipTimeAction, then closes the dialog.
 */
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiSleepOnBedView : UiBaseDialogView
    {
        /// <summary>
        /// Price per skipped hour; the price label shows hours times this value.
        /// </summary>
        public static int SKIP_ONE_HOUR_PRICE = 1;

        public GameObject CloseWindowButton;
        public GameObject SkipTimeButton;
        public UIScrollBar ScrollBar;
        public UILabel HourLabel;
        public UILabel PriceLabel;
        /// <summary>
        /// Set by whoever opens the dialog and receives the chosen hours; if it is null, skip only
        /// closes the dialog.
        /// </summary>
        public System.Action<int> SkipTimeAction;

        /// <summary>
        /// Kept so OnClose can remove this exact delegate from the scroll bar's onChange list.
        /// </summary>
        private EventDelegate _scrollEventDelegate;

        protected override void OnInitialize()
        {
            UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
            UIEventListener.Get(SkipTimeButton).onClick += SkipTime;

            _scrollEventDelegate = new EventDelegate(OnScrollBarChanged);
            ScrollBar.onChange.Add(_scrollEventDelegate);
        }

        public override void OnClose()
        {
            if (_scrollEventDelegate != null && ScrollBar != null)
            {
                ScrollBar.onChange.Remove(_scrollEventDelegate);
            }
        }

        private void CloseWindow(GameObject go)
        {
            Close();
        }

        private void SkipTime(GameObject go)
        {
            if (SkipTimeAction != null)
            {
                // Uses the same mapping as OnScrollBarChanged, and the cast truncates: a bar value
                // of 0 gives 1 hour, 0.5 gives 1 + 5 = 6, and 1 gives 12.
                SkipTimeAction(1 + (int)(ScrollBar.value * 11));
            }

            Close();
        }

        private void OnScrollBarChanged()
        {
            int hours = 1 + (int)(ScrollBar.value * 11);
            HourLabel.text = hours + "/12";
            PriceLabel.text = (hours * SKIP_ONE_HOUR_PRICE).ToString();
        }
        
        
    }
}
