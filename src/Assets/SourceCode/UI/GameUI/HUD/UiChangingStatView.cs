/*
 * Displays one changing player stat as an icon and a number. The number is refreshed every frame
 * after Init, and a red, pulsing style is used while the stat is Low or VeryLow. Init subscribes
 * to the stat's state changes and applies the style for the current state at once. The style
 * switches use DOTween: an endless punch-scale starts in the low state and is killed when the
 * style returns to normal.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers;
    using Controllers.Characters.PlayerControllers;
    using DG.Tweening;
    using Models.PlayerStats;
    using UiHelpScripts;
    using UnityEngine;

    public class UiChangingStatView : MonoBehaviour
    {
        public UISprite Icon;
        public UILabel CurrentLevelLabel;
        
        public Color LowColor;
        public Vector3 PunchVector;

        private PlayerStatChanging _stat;
        private bool _initialized;

        /// <summary>
        /// Overwrites LowColor and PunchVector with fixed values, replacing anything set in the
        /// inspector.
        /// </summary>
        public void Init(PlayerStatChanging changingStat)
        {
            _stat = changingStat;
            _stat.OnStateChange += OnStatStateChanged;
            _initialized = true;
            LowColor = new Color32(226, 50, 33, 255);
            PunchVector = new Vector3(1.1f,1.2f);
            CheckStatState(_stat.CurrentState);
        }

        /// <summary>
        /// The "0" format rounds to a whole number, so 45.6 displays as "46".
        /// </summary>
        private void Update()
        {
            if (_initialized)
            {
                CurrentLevelLabel.text = _stat.CurrentValue.ToString("0");
            }
        }

        public void FullUpdate()
        {
            CurrentLevelLabel.text = _stat.CurrentValue.ToString("0");
        }

        private void OnStatStateChanged(PlayerStatState playerStatState)
        {
            CheckStatState(playerStatState);
        }

        /// <summary>
        /// DOKill stops the looping punch, and its OnKill callback restores the icon's scale to
        /// one.
        /// </summary>
        void SetNormalStyle()
        {
            Icon.color = Color.white;
            CurrentLevelLabel.color = Color.white;
            Icon.transform.DOKill();
        }

        void SetLowStyle()
        {
            Icon.color = LowColor;
            CurrentLevelLabel.color = LowColor;
            // A loop count of -1 repeats the punch indefinitely until DOKill in SetNormalStyle
            // stops it.
            Icon.transform.DOPunchScale(PunchVector, 1, 7, 0).SetLoops(-1).OnKill(() =>
            {
                Icon.transform.localScale = Vector3.one;
            });
        }

        private void CheckStatState(PlayerStatState playerStatState)
        {
            if (playerStatState == PlayerStatState.Low || playerStatState == PlayerStatState.VeryLow)
            {
                SetLowStyle();
            }
            else
            {
                SetNormalStyle();
            }
        }
    }
}
