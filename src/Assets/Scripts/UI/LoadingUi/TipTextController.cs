/*
 * Shows a random localized tip each time it is enabled, picking one of the keys tip_text_0 through
 * tip_text_10.
 */
using UnityEngine;

namespace Assets.Scripts.UI.LoadingUi
{
    public class TipTextController : MonoBehaviour {
        public UILabel TipText;
        private const int TipsCount = 11;

        void OnEnable() {
            TipText.text = Localization.Get("tip_text_" + Random.Range(0, TipsCount));
        }

    }
}
