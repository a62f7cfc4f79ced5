/*
 * Shows a car's fuel as a whole-number label and a fill bar, refreshed only when Refresh is called
 * with the car.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers;
    using Controllers.Characters.PlayerControllers;
    using Controllers.World.Base;
    using UiHelpScripts;
    using UnityEngine;
    using Controllers.World.Technics;
    using UiBaseControllers;

    public class UiCarGasWidget : UiBaseWidget
    {
        public UILabel GasAmountLabel;
        public UISprite IconSprite;
        public UISprite FilledSprite;


        public void Refresh(MainCarController carController)
        {
            // "F0" rounds the approximate level to no decimals, so 12.7 shows as "13". A level of
            // zero or less shows "0" and an empty bar.
            if (carController.GasTank.GasLevel > 0)
            {
                GasAmountLabel.text = carController.GasTank.GetApproxGasLevel().ToString("F0");
                FilledSprite.fillAmount = carController.GasTank.GetApproxGasLevelCondition();
            }
            else
            {
                GasAmountLabel.text = "0";
                FilledSprite.fillAmount = 0;
            }
        }
    }
}
