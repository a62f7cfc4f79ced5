/*
 * Wraps a scrollbar as an integer level from 0 to MaxLevel. It keeps an "amount / max" label
 * current and forwards each change as the raw 0 to 1 scrollbar value.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuOthers
{
    public class UiMenuSlider : MonoBehaviour {
        public UILabel Title;
        public UIScrollBar ScrollBar;
        public UILabel AmountLabel;
        public Action<float> OnSliderValueChange;
        public int MaxLevel = 100;

        public int CurrentValue {
            get {
                // The value is truncated, e.g. a scroll value of 0.7 with MaxLevel 3 gives 2.1 and
                // reads as 2.
                return (int) (ScrollBar.value*MaxLevel);
            }
            set {
                ScrollBar.value = value/ (float)MaxLevel;
                // Called directly so that the label and listener update even before Start has
                // hooked the scrollbar.
                OnSliderChange();
            }
        }
        private void Start() {
            EventDelegate.Add(ScrollBar.onChange, OnSliderChange);
            AmountLabel.text = CurrentValue+" / "+ MaxLevel;
        }

        private void OnSliderChange() {
            AmountLabel.text = CurrentValue + " / " + MaxLevel;
            if (OnSliderValueChange!=null) {
                OnSliderValueChange(ScrollBar.value);
            }
        }

        private void OnDestroy() {
            EventDelegate.Remove(ScrollBar.onChange, OnSliderChange);
        }
    }
}
