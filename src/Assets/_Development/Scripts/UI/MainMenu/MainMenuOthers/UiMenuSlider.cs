/*
 * Wraps a scroll bar as an integer slider running from 0 to MaxLevel. It shows the value as "value
 * / max" and passes changes on to OnSliderValueChange. Start subscribes to the scroll bar's change
 * event and OnDestroy removes that subscription.
 */
namespace UI.MainMenuUi.MainMenuOthers
{
    using System;
    using UnityEngine;

    public class UiMenuSlider : MonoBehaviour
    {
        public int MaxLevel = 100;

        public UILabel Title;
        public UIScrollBar ScrollBar;
        public UILabel AmountLabel;

        public Action<float> OnSliderValueChange;

        public int CurrentValue
        {
            // The cast truncates, so a bar value of 0.456 with MaxLevel 100 gives 45.
            get { return (int)(ScrollBar.value * MaxLevel); }
            set
            {
                // Setting 45 with MaxLevel 100 stores 0.45 in the bar, and the label and listener
                // are refreshed by the direct call that follows.
                ScrollBar.value = (float)value / (float)MaxLevel;
                OnSliderChange();
            }
        }

        private void Start()
        {
            EventDelegate.Add(ScrollBar.onChange, OnSliderChange);
            AmountLabel.text = CurrentValue + " / " + MaxLevel;
        }

        private void OnSliderChange()
        {
            AmountLabel.text = CurrentValue + " / " + MaxLevel;

            if (OnSliderValueChange != null)
            {
                // Listeners get the raw 0 to 1 bar value, not the integer CurrentValue.
                OnSliderValueChange.Invoke(ScrollBar.value);
            }
        }

        private void OnDestroy()
        {
            EventDelegate.Remove(ScrollBar.onChange, OnSliderChange);
        }
    }
}
