/*
 * Shows the in-game calendar date on a HUD label. It polls the shared time controller on each
 * update while the widget's root is active in the hierarchy. The last shown day and month are
 * cached, so the label text is rebuilt only when either one changes.
 */
using Controllers.World;
using UnityEngine;
using UI.GameUi.GameWidgets;

namespace UI.GameUi.HUD
{
    public class UiGameDateWidget : UiBaseWidget
    {
        private GameTimeController _gameTime;
        public UILabel DateLabel;
        private int _day;
        private string _month;

        protected override void OnInitialize()
        {
            _gameTime = GameTimeController.Instance;
            // Starting at -1, which no month day matches, makes the first Refresh with valid time
            // data write the label.
            _day = -1;
            _month = string.Empty;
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
            // An empty month name is treated as time data not being ready yet, so the label keeps
            // its previous text.
            if (_gameTime != null && !string.IsNullOrEmpty(_gameTime.MonthName))
            {
                if (_gameTime.MonthDay != _day || _gameTime.MonthName != _month)
                {
                    _day = _gameTime.MonthDay;
                    _month = _gameTime.MonthName;

                    // For example, month "Mar" and day 5 produce "Mar 5".
                    DateLabel.text = _month + " " + _day;
                }
            }
        }
    }
}
