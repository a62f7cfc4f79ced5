/*
 * Holds the label for an interactive object hint; SetText replaces that label's text with the
 * given string.
 */
using Controllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiInteractiveObjectHintView : UiBaseWidget
    {
        [SerializeField] 
        private UILabel _hintTextLabel;

        public void SetText(string textToShow)
        {
            _hintTextLabel.text = textToShow;
        }
    }
}
