namespace UI.UiHelpScripts
{
    using UnityEngine;

    /// <summary>
    /// An on-screen control axis (e.g. the boat's turn or throttle): a slider whose middle is zero,
    /// read as a value from -1 to 1.
    /// </summary>
    public class AxisSlideController : MonoBehaviour
    {
        public UIProgressBar Slider;

        public float GetControlValue()
        {
            return GameHelper.ConstrainToPlusMinusOne(Slider.value * 2f - 1f);
        }
    }
}
