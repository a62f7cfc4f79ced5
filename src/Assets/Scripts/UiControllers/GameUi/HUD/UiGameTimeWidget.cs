/*
 * Shows the in-game clock as hours and minutes on a HUD label. It polls the shared time controller
 * on each update while the root is active. The last shown hour and minute are cached, so the label
 * changes only when one of them differs.
 */
using Controllers;
using Controllers.World;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiGameTimeWidget : UiBaseWidget
    {
        public UILabel TimeLabel;
        private GameTimeController _gameTime;
        private int _hours;
        private int _minutes;

        protected override void OnInitialize()
        {
            _gameTime = GameTimeController.Instance;
        }

        protected override void OnUpdate(float timeDelta)
        {
            if (Initialized)
            {
                if (Root.activeInHierarchy)
                {
                    Refresh();
                }
            }
        }

        public void Refresh()
        {
            // A null month name is taken as the sign that the time controller has no data yet.
            if (_gameTime != null && _gameTime.MonthName != null)
            {
                if (_minutes != _gameTime.Minutes || _hours != _gameTime.Hours)
                {
                    // Only the minutes are zero-padded, so 9 hours 5 minutes reads "9 : 05" and
                    // 14:30 reads "14 : 30".
                    TimeLabel.text = _gameTime.Hours + " : " +
                                     (_gameTime.Minutes >= 10 ? string.Empty : "0") + _gameTime.Minutes;
                    _minutes = _gameTime.Minutes;
                    _hours = _gameTime.Hours;
                }
            }
        }
    }
}
