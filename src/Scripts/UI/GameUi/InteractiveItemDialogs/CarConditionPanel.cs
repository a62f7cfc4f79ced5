/*
 * Shows the state of a car in one widget per part: oil, belts, spark plugs, four wheels, fuel,
 * body condition and body color. OnInitialize takes the car from ShowParams under the "model" key,
 * initializes every widget once and fills them. Refresh can later be called with a car to redraw
 * all widgets from it. If ShowParams is null or the entry is not a MainCarController, no widget is
 * initialized or filled.
 */
using Assets.Scripts.Controllers.World;
using Assets.Scripts.UI.GameUi.GameWidgets;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.InteractiveItemDialogs
{
	public class CarConditionPanel : UiBasePanelView
	{
		public UiCarPartWidget OilWidget;
		public UiCarPartWidget BeltsWidget;
		public UiCarPartWidget SparkPlugsWidget;
		public UiGasTankWidget GasolineWidget;
		public UiVehicleBodyConditionWidget BodyWidget;
		public UiVehicleBodyColorWidget BodyColorWidget;
		public UiCarPartWidget LeftFrontWheelWidget;
		public UiCarPartWidget RightFrontWheelWidget;
		public UiCarPartWidget LeftRearWheelWidget;
		public UiCarPartWidget RightRearWheelWidget;

		private MainCarController _carController;

		protected override void OnInitialize()
		{
			if (ShowParams != null)
			{
				var carController = ShowParams["model"] as MainCarController;
				if (carController != null)
				{
					InitializeWidgets();
					Refresh(carController);
				}
			}
		}

		/// <summary>
		/// Stores the car for RefreshWidgets to read from; the widgets must already be initialized,
		/// which OnInitialize does before its own Refresh call.
		/// </summary>
		public void Refresh(MainCarController carController)
		{
			_carController = carController;
			RefreshWidgets();
		}

		private void InitializeWidgets()
		{
			OilWidget.Initialize();
			BeltsWidget.Initialize();
			SparkPlugsWidget.Initialize();
			LeftFrontWheelWidget.Initialize();
			RightFrontWheelWidget.Initialize();
			LeftRearWheelWidget.Initialize();
			RightRearWheelWidget.Initialize();
			GasolineWidget.Initialize();
			BodyWidget.Initialize();
			BodyColorWidget.Initialize();
		}

		private void RefreshWidgets()
		{
			// Engine parts come from the engine controller's placers, wheels from the chassis and
			// fuel from the gas tank.
			OilWidget.RefreshCarData(_carController.EngineController.OilPlacer);
			BeltsWidget.RefreshCarData(_carController.EngineController.BeltPlacer);
			SparkPlugsWidget.RefreshCarData(_carController.EngineController.SparkPlugsPlacer);
			LeftFrontWheelWidget.RefreshCarData(_carController.Chassis.WheelFrontLeft);
			RightFrontWheelWidget.RefreshCarData(_carController.Chassis.WheelFrontRight);
			LeftRearWheelWidget.RefreshCarData(_carController.Chassis.WheelRearLeft);
			RightRearWheelWidget.RefreshCarData(_carController.Chassis.WheelRearRight);
			GasolineWidget.RefreshCarData(_carController.GasTank);
			BodyWidget.RefreshCarData(_carController.BodyController);
			// The body condition and body color widgets both read the same body controller.
			BodyColorWidget.RefreshCarData(_carController.BodyController);
		}
	}
}
