/*
 * Bar and label for one changing player stat. Init binds the stat and caches its maximum as text.
 * From then on Update redraws the current value each frame, and FullUpdate also re-reads the
 * maximum.
 */
using Assets.Scripts.Models.PlayerStats;
using UnityEngine;

namespace Assets.Scripts.UI.HUD
{
    public class UiChangingStatView : MonoBehaviour
    {
        public UISprite FillSprite;
        public UILabel CurrentLevelLabel;

        private PlayerStatChanging _stat;

        private string _maxStatLevel;
        private bool _initialized = false;

        public void Init(PlayerStatChanging changingStat)
        {
            _stat = changingStat;
            // The format "0" rounds to an integer, so 72.6 is shown as "73".
            _maxStatLevel = _stat.MaxValue.ToString("0");
            _initialized = true;
        }

        /// <summary>
        /// Does nothing until Init has run. The maximum shown here is the cached text, so a changed
        /// maximum shows up only after FullUpdate.
        /// </summary>
        private void Update()
        {
            if (_initialized)
            {
                CurrentLevelLabel.text = _stat.CurrentValue.ToString("0") + "/" + _maxStatLevel;
                FillSprite.fillAmount = _stat.CurrentValue/_stat.MaxValue;
            }
        }

        /// <summary>
        /// Has no initialized check, so Init must run first.
        /// </summary>
        public void FullUpdate()
        {
            _maxStatLevel = _stat.MaxValue.ToString("0");
            CurrentLevelLabel.text = _stat.CurrentValue.ToString("0") + "/" + _maxStatLevel;
            FillSprite.fillAmount = _stat.CurrentValue / _stat.MaxValue;
        }
    }
}
