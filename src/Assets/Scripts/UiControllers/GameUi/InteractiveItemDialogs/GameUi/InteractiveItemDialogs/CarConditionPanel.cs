/*
 * Shows the condition of a car's parts: engine oil, timing belt, spark plugs, the four wheels, the
 * gas tank and the body. The car arrives in the "model" show parameter as a scene car controller,
 * whose global model supplies each part. The widgets are initialized once, then Refresh pushes the
 * current part data into each one. Refresh can be called again from outside to update the panel.
 */
using Controllers.Map;
using Controllers.World.Technics;
using UI.UiBaseControllers;
using UI.GameUi.GameWidgets;
using UnityEngine;

namespace UI.GameUi.InteractiveItemDialogs
{
    public class CarConditionPanel : UiBasePanelView
	{
		public UiCarPartWidget OilWidget; // Motor Oil
		public UiCarPartWidget BeltsWidget; // TimingBelt
		public UiCarPartWidget SparkPlugsWidget; // Spark plugs
		public UiGasTankWidget GasolineWidget;
        public UiVehicleBodyConditionWidget BodyWidget;
        public UiVehicleBodyColorWidget BodyColorWidget;
        public UiCarPartWidget LeftFrontWheelWidget;
		public UiCarPartWidget RightFrontWheelWidget;
		public UiCarPartWidget LeftRearWheelWidget;
		public UiCarPartWidget RightRearWheelWidget;

		//  Other Variables  --------------------------
		SceneCarViewController _carViewController;
		GlobalCarController _model;
        
        protected override void OnInitialize()
		{
			// Without show parameters, or without a scene car under "model", nothing is
			// initialized and the model stays unset; Refresh needs the model that is set here.
			if (ShowParams != null)
			{
				_carViewController = ShowParams["model"] as SceneCarViewController;
				if (_carViewController != null)
				{
					_model = _carViewController.GetGlobalModel();

					// The widgets are initialized before the first refresh fills them with data.
					InitializeWidgets();
					Refresh();
				}
			}
		}

		//  External methods  -------------------------
		public void Refresh()
		{
			RefreshWidgets();
		}

		//  Root methods  -----------------------------
		
		void InitializeWidgets()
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

        /// <summary>
        /// Both body widgets read the same body controller.
        /// </summary>
        void RefreshWidgets()
		{
			OilWidget.RefreshCarData(_model.EngineController.OilPlacer);
			BeltsWidget.RefreshCarData(_model.EngineController.BeltPlacer);
			SparkPlugsWidget.RefreshCarData(_model.EngineController.SparkPlugsPlacer);
			LeftFrontWheelWidget.RefreshCarData(_model.Chassis.WheelFrontLeft);
			RightFrontWheelWidget.RefreshCarData(_model.Chassis.WheelFrontRight);
			LeftRearWheelWidget.RefreshCarData(_model.Chassis.WheelRearLeft);
			RightRearWheelWidget.RefreshCarData(_model.Chassis.WheelRearRight);
		    GasolineWidget.RefreshCarData(_model.GasTank);
            BodyWidget.RefreshCarData(_model.BodyController);
            BodyColorWidget.RefreshCarData(_model.BodyController);
        }
	}
}
