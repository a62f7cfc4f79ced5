/*
 * Gas gauge for a car that its caller refreshes on demand. It shows the current and maximum gas as
 * text and as a fill.
 */
using Assets.Scripts.Controllers.Mechanics;
using UnityEngine;

namespace Assets.Scripts.UI.HUD
{
    public class UiCarGasWidget : UiBaseWidget
    {
        public UILabel GasAmountLabel;
        public UISprite IconSprite;
        public UISprite FilledSprite;

        public void Refresh(OihCarController carController)
        {
            if (carController.GasLevel > 0f)
            {
                // F0 rounds to whole numbers: 12.6 of 50 shows "13/50" with a fill of 0.252.
                GasAmountLabel.text = carController.GasLevel.ToString("F0") + "/" + carController.MaxGasLevel.ToString("F0");
                FilledSprite.fillAmount = carController.GasLevel/carController.MaxGasLevel;
            }
            else
            {
                // At zero or below, the maximum uses its default format, so a fractional maximum
                // such as 50.5 shows "0/50.5".
                GasAmountLabel.text = 0 + "/" + carController.MaxGasLevel.ToString();
                FilledSprite.fillAmount = 0f;
            }
        }
    }
}
