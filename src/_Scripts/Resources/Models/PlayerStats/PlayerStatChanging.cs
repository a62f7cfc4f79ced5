/*
 * Tracks one player stat loaded from JSON, keeps it between its minimum and maximum and classifies
 * it as Zero, Low or Normal against the low threshold. Every change, whether by assignment,
 * UpdateStat or time decay, runs CheckValue, which raises OnStateChange only when the band
 * changes.
 */
using System;
using UnityEngine;


namespace Models.PlayerStats {
    public class PlayerStatChanging {
        public string StatName;
        public string StatNameLocalized;
        public string StatIcon;
        public float MinValue;
        public float LowValue;
        public float MaxValue;
        public float DefaultValue;
        public float BaseChangeSpeed;

        public PlayerStatState CurrentState;
        public Action<PlayerStatState> OnStateChange;

        private float _currentValue;

        /// <summary>
        /// If the stat is missing from the JSON, every field keeps its default and no check runs.
        /// The initial check runs before any handler can subscribe, so the starting band is never
        /// reported.
        /// </summary>
        public PlayerStatChanging(string statName, JSONObject mainStats) {
            StatName = statName;
            if (mainStats.HasField(StatName)) {
                var data = mainStats[StatName];
                StatNameLocalized = data["localized_name"].str;
                StatIcon = data["icon"].str;
                MinValue = data["min_value"].n;
                MaxValue = data["max_value"].n;
                LowValue = data["low_value"].n;
                DefaultValue = data["default_value"].n;
                BaseChangeSpeed = data["change_speed"].n;
                _currentValue = DefaultValue;
                CheckValue();
            }
        }

        public float CurrentValue {
            get { return _currentValue; }
            set {
                _currentValue = value;
                CheckValue();
            }
        }

        public void UpdateStat(float changeAmount) {
            _currentValue += changeAmount;
            CheckValue();
        }
        /// <summary>
        /// Decays by deltaTime times BaseChangeSpeed, e.g. speed 0.5 over 2 seconds removes 1.
        /// </summary>
        public void UpdateOnTime(float deltaTime) {
            _currentValue -= deltaTime * BaseChangeSpeed;
            CheckValue();
        }

        /// <summary>
        /// At or below MinValue is Zero and is clamped to MinValue; above it up to LowValue is Low;
        /// above LowValue is Normal and clamped to MaxValue. With min 0, low 20, max 100: -5
        /// becomes 0 (Zero), 15 is Low, 130 becomes 100 (Normal).
        /// </summary>
        private void CheckValue() {
            if (_currentValue <= MinValue) {
                _currentValue = MinValue;
                if (CurrentState != PlayerStatState.Zero) {
                    CurrentState = PlayerStatState.Zero;
                    SendStateUpdate();
                }
            } else if (_currentValue > MinValue && _currentValue <= LowValue) {
                if (CurrentState != PlayerStatState.Low) {
                    CurrentState = PlayerStatState.Low;
                    SendStateUpdate();
                }
            } else if (_currentValue > LowValue) {
                if (_currentValue > MaxValue) {
                    _currentValue = MaxValue;
                }
                if (CurrentState != PlayerStatState.Normal) {
                    CurrentState = PlayerStatState.Normal;
                    SendStateUpdate();
                }
            }
        }

        private void SendStateUpdate() {
            if (OnStateChange != null) {
                OnStateChange(CurrentState);
            }
        }
    }
}
