/*
 * Shows one changing player stat as a rounded number next to an icon, and switches to a warning
 * style when the stat reports a low or zero state. Init binds the stat, draws it, subscribes to
 * state changes and applies the current state. After that, Update redraws the label only when the
 * rounded value changes. The warning style tints the icon and label and loops a punch-scale on the
 * icon until the normal style kills it. OnDestroy unsubscribes.
 */
using DG.Tweening;
using Models.PlayerStats;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiChangingStatView : MonoBehaviour
    {
        public UISprite Icon;
        public UILabel CurrentLevelLabel;
        public Color LowColor;
        public Vector3 PunchVector;
        private PlayerStatChanging _stat;
        private int _lastValue;
        private bool _initialized;
        
        public void Init(PlayerStatChanging changingStat)
        {
            _stat = changingStat;
            UpdateText();
            _stat.OnStateChange += OnStatStateChanged;
            _initialized = true;
            // These assignments replace any LowColor and PunchVector values set in the inspector.
            LowColor = new Color32(226,50,33,255);
            PunchVector = new Vector3(1.1f,1.2f);
            CheckStatState(_stat.CurrentState);
        }
        private void Update()
        {
            // Values are compared after rounding, so a move from 49.6 to 50.3 keeps 50 and causes
            // no redraw.
            if (_initialized && _lastValue != Mathf.RoundToInt(_stat.CurrentValue))
            {
                UpdateText();
            }
        }

        private void OnDestroy()
        {
            if (_stat != null)
            {
                _stat.OnStateChange -= OnStatStateChanged;
            }
        }

        public void FullUpdate()
        {
            // This formats the raw value directly and leaves _lastValue untouched, so Update may
            // redraw the label on a later frame.
            CurrentLevelLabel.text = _stat.CurrentValue.ToString("0");
        }

        private void UpdateText()
        {
            _lastValue = Mathf.RoundToInt(_stat.CurrentValue);
            CurrentLevelLabel.text = _lastValue.ToString("0");
        }
        
        private void OnStatStateChanged(PlayerStatState playerStatState)
        {
            CheckStatState(playerStatState);
        }
        
        private void SetNormalStyle()
        {
            Icon.color = Color.white;
            CurrentLevelLabel.color = Color.white;
            // Killing the looping punch runs its OnKill, which restores the icon's scale to 1.
            Icon.transform.DOKill();
        }
        
        private void SetLowStyle()
        {
            Icon.color = LowColor;
            CurrentLevelLabel.color = LowColor;
            Icon.transform
                .DOPunchScale(PunchVector, 1f,7)
                .SetLoops(-1)
                .OnKill((() =>
                    Icon.transform.localScale = Vector3.one));}
        
        private void CheckStatState(PlayerStatState playerStatState)
        {
            // Both Low and Zero use the warning style. Every other state uses the normal one.
            if (playerStatState == PlayerStatState.Low || playerStatState == PlayerStatState.Zero)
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
