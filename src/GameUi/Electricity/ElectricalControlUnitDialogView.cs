/*
 * Dialog showing an electrical control unit's fuel level, fuel consumption, produced power and
 * power consumption as fill bars, each with a current/max label. SetDataContext stores the unit
 * and the manager and sets the title and the id. After that, OnUpdate redraws all four gauges on a
 * countdown timer; nothing is drawn until the dialog is initialized and a unit is set. Each gauge
 * divides the current value by its maximum and writes that ratio both to a serialized field and to
 * the sprite's fill amount.
 */
using System;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base.ControlUnit;
using UI.UiBaseControllers;

namespace UI.GameUi.Electricity {
	public class ElectricalControlUnitDialogView : UiBaseDialogView {
		public UnityEngine.GameObject CloseButton;
		public UILabel Title;
		public UILabel Idlabel;

		/// <summary>
		/// Range limits only the inspector slider; the code writes the raw ratio into this field.
		/// </summary>
		[UnityEngine.Range(0, 1)]
		public float FuelLevelProgress;
		public UISprite FuelLevelProgressSprite;
		public UILabel FuelLevelLabel;

		[UnityEngine.Range(0, 1)]
		public float FuelConsumptionProgress;
		public UISprite FuelConsumptionProgressSprite;
		public UILabel FuelConsumptionLabel;

		[UnityEngine.Range(0, 1)]
		public float ProducePowerProgress;
		public UISprite ProducePowerProgressSprite;
		public UILabel ProducePowerLabel;

		[UnityEngine.Range(0, 1)]
		public float PowerConsumptionProgress;
		public UISprite PowerConsumptionProgressSprite;
		public UILabel PowerConsumptionLabel;

		private ElectricalControlUnitInteractive _controlUnit;
		private ElectricityManager _manager;

		/// <summary>
		/// Seconds left until the next redraw. It starts at zero, so the first update after a unit
		/// is set redraws at once.
		/// </summary>
		private float _updateTimer;
		private float _updateTime = 3;

		protected override void OnInitialize() {
			UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
		}

		public override void OnUpdate(float deltaTime) {
			if (Initialized && _controlUnit != null) {
				_updateTimer -= deltaTime;
				if (_updateTimer <= 0) {
					// Adding the period instead of resetting the timer carries the overshoot
					// forward; e.g. a timer at -0.2 becomes 2.8, which keeps redraws on a 3-second
					// grid.
					_updateTimer += _updateTime;
					UpdateFuelLevel();
					UpdateFuelConsumption();
					UpdateProducePower();
					UpdatePowerConsumption();
				}
			}
		}

		private void UpdateFuelLevel() {
			float fuel = _controlUnit.CurrentFuel;
			float maxFuel = _controlUnit.MaxFuel;
			// E.g. 25 of 100 fuel gives a fill of 0.25 and the label "25/100".
			FuelLevelProgress = fuel/maxFuel;
			FuelLevelProgressSprite.fillAmount = FuelLevelProgress;
			FuelLevelLabel.text = $"{fuel}/{maxFuel}";
		}

		private void UpdateFuelConsumption() {
			float fuelConsumption = _controlUnit.CurrentFuelConsumptionPerHour;
			float maxFuelConsumption = _controlUnit.MaxFuelConsumption;
			FuelConsumptionProgress = fuelConsumption / maxFuelConsumption;
			FuelConsumptionProgressSprite.fillAmount = FuelConsumptionProgress;
			FuelConsumptionLabel.text = $"{fuelConsumption}/{maxFuelConsumption}";
		}

		private void UpdateProducePower() {
			float producePower = _controlUnit.CurrentProducePower;
			float maxProducePower = _controlUnit.MaxProducePower;
			ProducePowerProgress = producePower / maxProducePower;
			ProducePowerProgressSprite.fillAmount = ProducePowerProgress;
			ProducePowerLabel.text = $"{producePower}/{maxProducePower}";
		}

		private void UpdatePowerConsumption() {
			float powerConsumption = _controlUnit.CurrentPowerConsumption;
			float maxPowerConsumption = _controlUnit.MaxPowerConsumption;
			PowerConsumptionProgress = powerConsumption / maxPowerConsumption;
			PowerConsumptionProgressSprite.fillAmount = PowerConsumptionProgress;
			PowerConsumptionLabel.text = $"{powerConsumption}/{maxPowerConsumption}";
		}

		public void SetDataContext(ElectricalControlUnitInteractive ecu, ElectricityManager manager) {
			_controlUnit = ecu;
			_manager = manager;
			Title.text = Localization.Get("ui-electrical_control_unit");
			Idlabel.text = _controlUnit.Id;
		}

		public override void OnClose() {
			UIEventListener.Get(CloseButton).onClick -= OnCloseButtonClicked;
		}

		private void OnCloseButtonClicked(UnityEngine.GameObject go) {
			AnimatedClose();
		}
	}
}
