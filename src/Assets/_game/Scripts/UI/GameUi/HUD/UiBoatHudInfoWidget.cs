/*
 * Shows the current boat's fuel as a number and a fill bar, read from its gas tank on every
 * update. Nothing is drawn until SetBoatController supplies a boat.
 */
using Controllers.Map;

namespace UI.GameUi.HUD
{
    public class UiBoatHudInfoWidget : UiBaseWidget
    {
        public UILabel GasTankFuelAmountLabel;
        public UISprite FuelAmountFilledSprite;
        
        private GlobalBoatController _boatController;

        public void SetBoatController(GlobalBoatController boatController)
        {
            _boatController = boatController;
        }

        protected override void OnUpdate(float timeDelta)
        {
            if (_boatController == null) return;
            GasTankFuelAmountLabel.text = _boatController.GasTank.GetFuelAmount().ToString();
            FuelAmountFilledSprite.fillAmount = _boatController.GasTank.GetFillPercent();
        }
    }
}
