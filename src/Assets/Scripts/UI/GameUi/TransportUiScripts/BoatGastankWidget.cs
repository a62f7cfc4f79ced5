/*
 * Mirrors a boat's gas tank on screen each update: the tank level as "level/max" text and fill,
 * and the fuel as "amount/capacity" text and fill. It stays idle until SetBoatController has been
 * called and the boat reports Initialized.
 */
using Assets.Scripts.Controllers.World.Boats;
using Assets.Scripts.UI.GameUi.HUD;

namespace Assets.Scripts.UI.GameUi.TransportUiScripts
{
    public class BoatGastankWidget : UiBaseWidget {

        public UILabel GastankLevelLabel;
        public UISprite GastankLevelFilledSprite;
        public UILabel GastankFuelAmountLabel;
        public UISprite GastankFuelAmountFilledSprite;

        private BoatController _boatController;

        public void SetBoatController(BoatController boatController) {
            _boatController = boatController;
        }

        protected override void OnUpdate(float timeDelta) {
            if(_boatController == null || !_boatController.Initialized) return;
            GastankLevelLabel.text = _boatController.GasTank.GasTankLevel + "/" + _boatController.GasTank.MaxGasTankLevel;
            GastankLevelFilledSprite.fillAmount = _boatController.GasTank.GasTankLevel / _boatController.GasTank.MaxGasTankLevel;
            // The fuel fill is the share of capacity held, e.g. 20 fuel in a capacity of 50 gives
            // 0.4.
            GastankFuelAmountFilledSprite.fillAmount = _boatController.GasTank.FuelAmount / _boatController.GasTank.Capacity;
            GastankFuelAmountLabel.text = _boatController.GasTank.FuelAmount+"/"+_boatController.GasTank.Capacity;
        }
    }
}
