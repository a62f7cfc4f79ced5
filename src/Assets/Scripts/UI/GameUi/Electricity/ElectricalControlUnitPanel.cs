/*
 * Shows a dialog with the state of a power control unit passed in through ShowParams under "ecu":
 * its id, a colored status, fuel tank level, generator fuel consumption and power consumption
 * against producing capacity. On initialize it subscribes to the unit's model-view event link and
 * fills each section once. After that, each of four message types refreshes only its matching
 * section. Closing unsubscribes from the unit's event link.
 */
using Controllers.MainManagers.ModelViewEvent;
using Models.Interactive.Electricity.Base.ControlUnit;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.Electricity
{
    public class ElectricalControlUnitPanel : UiBaseDialogView, IModelViewSubscriber
    {
        [SerializeField] private GameObject _closeButton;
        [SerializeField] private UILabel _panelTitle;
        [SerializeField] private UILabel _pcuIdLabel;
        [SerializeField] private UISprite _ecuStatusSprite;
        [SerializeField] private UILabel _ecuStatusLabel;
        [SerializeField] private PcuPartStatusWidget _fuelTanksWidget;
        [SerializeField] private PcuPartStatusWidget _generatorsWidget;
        [SerializeField] private PcuPartStatusWidget _consumersWidget;


        /// <summary>
        /// Set only when the "ecu" entry is a PowerControlUnitInteractive. Otherwise it stays null,
        /// no subscription is made, and so no message ever reaches the Update methods, which
        /// dereference it.
        /// </summary>
        private PowerControlUnitInteractive _controlUnit;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (ShowParams.ContainsKey("ecu"))
            {
                _controlUnit = ShowParams["ecu"] as PowerControlUnitInteractive;
                if (_controlUnit != null)
                {
                    if ( _panelTitle != null )
                    {
                        _panelTitle.text = Localization.Get("ui-electrical_control_unit");
                    }
                    _pcuIdLabel.text = _controlUnit.Id;

                    // The four updates after subscribing draw the current values right away
                    // instead of waiting for the first change message.
                    _controlUnit.ModelViewEventLink.Subscribe(this);
                    UpdateEcuStatus();
                    UpdateFuelLevel();
                    UpdateFuelConsumption();
                    UpdatePowerConsumption();
                    
                }
            }

            // Hooked up even when no unit was found, so the panel can still be closed.
            UIEventListener.Get(_closeButton).onClick += CloseWindowClicked;
        }

        private void CloseWindowClicked(GameObject go)
        {
            Close();
        }

        /// <summary>
        /// The null check covers panels opened without a valid unit, which never subscribed.
        /// </summary>
        public override void OnClose()
        {
            if (_controlUnit != null)
            {
                _controlUnit.ModelViewEventLink.Unsubscribe(this);
            }
        }

        /// <summary>
        /// Each message type refreshes one section only, and unknown types are ignored.
        /// </summary>
        public void OnNewMessage(string type, object body = null)
        {
            if (type == "pcu_state_changed")
            {
                UpdateEcuStatus();
            }
            else if (type == "pcu_fuel_level_changed")
            {
                UpdateFuelLevel();
            }
            else if (type == "pcu_fuel_consumption_changed")
            {
                UpdateFuelConsumption();
            }
            else if (type == "pcu_power_consumption_changed")
            {
                UpdatePowerConsumption();
            }
        }

        private void UpdateEcuStatus()
        {
            _ecuStatusSprite.color = _controlUnit.GetStatusColor();
            _ecuStatusLabel.text = Localization.Get(_controlUnit.GetStatusText());
        }

        private void UpdateFuelLevel()
        {
            PcuFuelManager data = _controlUnit.GetFuelData();

            var currentFuel = data.CurrentFuel;
            var maxFuel = data.MaxFuel;
            // Red only when the tanks are exactly empty. For example, 30 of 120 shows green with a
            // fill of 0.25, and the float cast keeps that fill a fraction.
            var statusColor = currentFuel == 0 ? Color.red : Color.green;

            _fuelTanksWidget.SetStatusData(statusColor, string.Empty);
            _fuelTanksWidget.SetProgressData(string.Format("{0}/{1}", currentFuel, maxFuel), (float)currentFuel / maxFuel);
        }

        private void UpdateFuelConsumption()
        {
            PcuPowerManager data = _controlUnit.GetPowerData();

            var currentConsumption = data.CurrentFuelConsumptionPerHour;
            var maxConsuption = data.MaxFuelConsumption;
            // Any fuel state other than OutOfFuel shows green.
            var statusColor = data.FuelState != DeviceFuelState.OutOfFuel ? Color.green : Color.red;

            _generatorsWidget.SetStatusData(statusColor, string.Empty);
            _generatorsWidget.SetProgressData(string.Format("{0}/{1}", currentConsumption, maxConsuption), currentConsumption / maxConsuption);
        }

        private void UpdatePowerConsumption()
        {
            PcuConsumptionManager consumptionData = _controlUnit.GetConsumptionData();

            var currentConsumption = consumptionData.CurrentPowerConsumption;
            PcuPowerManager powerData = _controlUnit.GetPowerData();
            var maxConsumption = powerData.MaxProducingPower;
            // Green while consumers draw no more than the producing power, including the equal
            // case. For example, 80 of 100 gives green with a 0.8 fill, while 120 of 100 turns
            // red.
            var statusColor = currentConsumption <= maxConsumption ? Color.green : Color.red;

            _consumersWidget.SetStatusData(statusColor, string.Empty);
            _consumersWidget.SetProgressData(string.Format("{0}/{1}", currentConsumption, maxConsumption), currentConsumption / maxConsumption);
        }
    }
}
