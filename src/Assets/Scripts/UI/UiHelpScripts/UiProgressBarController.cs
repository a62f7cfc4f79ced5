/*
 * Shows a fill value and an optional localized status line. Both SetFillAmount overloads activate
 * the bar's object, so Disable hides it only until the next fill is set.
 */
namespace UI.UiHelpScripts
{
    using UnityEngine;

    /// <summary>
    /// A progress bar with an optional status text (localization key).
    /// </summary>
    public class UiProgressBarController : MonoBehaviour
    {
        public UIProgressBar ProgressBar;
        public UILabel StatusLabel;

        public void SetFillAmount(float fillAmount)
        {
            gameObject.SetActive(true);
            ProgressBar.value = fillAmount;
        }

        public void SetFillAmount(float fillAmount, string textToShow)
        {
            SetFillAmount(fillAmount);
            // A null or empty key clears the label instead of being looked up.
            StatusLabel.text = string.IsNullOrEmpty(textToShow) ? string.Empty : Localization.Get(textToShow);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
