/*
 * Shows the current world temperature in Celsius on a HUD label. It reads the value from the
 * world's temperature controller on every update while the widget root is active, and rewrites the
 * text each time without caching.
 */
using Controllers.World.Temperature;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiGameTemperatureWidget : UiBaseWidget
    {
        private GameTemperatureController _gameTemperatureController;
        public UILabel TemperatureLabel;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _gameTemperatureController =
                GameManager.DataManager.MainGameLogic.GlobalWorldController.GameTemperatureController;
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

        private void Refresh()
        {
            int newValue = _gameTemperatureController.GetCurrentTemperature();
            string sign = string.Empty;
            // Zero gets no sign, positives get "+" and negatives get "-" in front of the absolute
            // value, so 7 becomes "+7 °C", -5 becomes "-5 °C" and 0 becomes "0 °C".
            if (newValue != 0)
            {
                sign = newValue > 0 ? "+" : "-";
            }
            TemperatureLabel.text = string.Format("{0}{1} °C", sign, Mathf.Abs(newValue));
        }
    }
}
