/*
 * Shows a boat's fuel as the tank amount in a label and as a fill bar. The boat comes from
 * SetBoatController. Nothing updates until a controller is set.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers.World.Boats;

    public class UiBoatHudInfoWidget : UiBaseWidget
    {

        public UILabel GasTankFuelAmountLabel;
        public UISprite FuelAmountFilledSprite;


        private BoatController _boatController;

        public void SetBoatController(BoatController boatController)
        {
            _boatController = boatController;
        }

        #region Overrides
        protected override void OnUpdate(float timeDelta)
        {
            if (_boatController == null)
            {
                return;
            }

            GasTankFuelAmountLabel.text = _boatController.GasTank.FuelAmount.ToString();
            // The fill bar counts fuel in the tank plus fuel held in the engine, divided by the
            // tank capacity. The label shows the tank amount alone.
            FuelAmountFilledSprite.fillAmount = (_boatController.GasTank.FuelAmount +
                                                 _boatController.BoatEngine.EngineFuelAmount) /
                                                _boatController.GasTank.Capacity;
        }

        #endregion
    }
}
