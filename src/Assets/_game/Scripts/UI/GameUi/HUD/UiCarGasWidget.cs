/*
 * Draws a car's fuel as a whole-number label and a fill bar. When the gas level is 0 or below, it
 * shows "0" and an empty bar instead of the approximate values.
 */
using Controllers.World.Technics;

namespace UI.GameUi.HUD
{
    public class UiCarGasWidget : UiBaseWidget
    {
        public UILabel GasAmountLabel;
        public UISprite IconSprite;
        public UISprite FilledSprite;

        public void Refresh(SceneCarViewController carViewController)
        {
            if (carViewController.GasLevel > 0)
            {
                GasAmountLabel.text = carViewController.GetApproxGasLevel().ToString("F0");
                FilledSprite.fillAmount = carViewController.GetApproxGasLevelCondition();
            }
            else
            {
                GasAmountLabel.text = "0";
                FilledSprite.fillAmount = 0f;
            }
        }
    }
}
