/*
 * Shows a random localized tip each time the object is enabled, using keys tip_text_0 through
 * tip_text_10, because the integer Random.Range excludes its upper bound of 11.
 */
using UnityEngine;

namespace UI.LoadingUi
{
    public class TipTextController : MonoBehaviour
    {
        public UILabel TipText;

        private const int TipsCount = 11;

        private void OnEnable()
        {
            TipText.text = Localization.Get("tip_text_" + Random.Range(0, TipsCount));
        }
    }
}
