/*
 * Models a car on the global map through five parts: body, gas tank, an engine fed by that tank,
 * chassis and trunk. Speed is pushed in from outside through SetCurrentSpeed and kept in a field.
 * On each manual update, while that speed is above zero, the body, engine and chassis recalculate
 * their condition from the speed and the elapsed time. InitDefaults and OnSetSaveModel build the
 * parts from defaults or from a save, and any part that the save leaves uninitialized falls back
 * to its defaults. OnGetSaveModel appends all five part models to the save.
 */
using Controllers.MainManagers;
using Controllers.World.Technics.TransportCustomization;
using Models.SaveModels.Transport;
using UnityEngine;

namespace Controllers.Map
{
    public class GlobalCarController : GlobalVehicleController
    {
        /// <summary>
        /// Holds the last speed given through SetCurrentSpeed, in km/h. It is not written to the
        /// save model, so it is zero after construction until it is set.
        /// </summary>
        private float _currentSpeedInKph;
        public GlobalCarController(World.GlobalWorldScripts.GlobalWorldController globalWorldController) : base(globalWorldController)
        {
            BodyController = new VehicleBodyController(this);
            GasTank = new GasTankController();
            // The engine takes the tank created on the line before, so these two lines must stay
            // in this order.
            EngineController = new GasEngineController(GasTank);
            Chassis = new CarChassisController();
            TrunkController = new TransportTrunkController();
        }

        public VehicleBodyController BodyController { get; private set; }
        public GasEngineController EngineController { get; private set; }
        public GasTankController GasTank { get; private set; }
        
        public CarChassisController Chassis { get; private set; }
        public TransportTrunkController TrunkController { get; private set; }

        public override void InitDefaults(Models.Transport.TransportDefaultInitData defaultInitData)
        {
            BodyController.InitDefaults(defaultInitData);
            GasTank.InitDefaults(defaultInitData);
            EngineController.InitDefaults(defaultInitData);
            // The chassis is set up from VehicleTemplate and the trunk from the shared "car_trunk"
            // storage type, not from defaultInitData. VehicleTemplate must already be set, for
            // example through SetData.
            Chassis.Initialize(VehicleTemplate);
            TrunkController.Initialize(ModelsManager.ModelsData.ItemStorageTypes["car_trunk"]);
        }

        public void SetCurrentSpeed(float currentSpeedInKph)
        {
            _currentSpeedInKph = currentSpeedInKph;
        }

        public bool CanDrive()
        {
            // A car can drive while its body condition is above zero and its engine works. A
            // condition of exactly 0 blocks driving.
            return BodyController.Condition > 0 && EngineController.IsWorking;
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            // Wear accrues only while the car is moving; at zero or negative speed the conditions
            // stay unchanged. For example, at 60 km/h with a deltaTime of 0.02, the body, engine
            // and chassis each receive the values 60 and 0.02.
            if (_currentSpeedInKph > 0)
            {
                BodyController.RecalculateCondition(_currentSpeedInKph, deltaTime);
                EngineController.RecalculateCondition(_currentSpeedInKph, deltaTime);
                Chassis.RecalculateCondition(_currentSpeedInKph, deltaTime);
            }
        }

        protected override void OnSetSaveModel(GlobalVehicleSaveModel saveModel)
        {
            GasTank.SetModel(saveModel);
            if (!GasTank.IsInitialized)
            {
                GasTank.InitDefaults(DefaultInitData);
            }
            
            BodyController.RestoreFromModel(saveModel);
            if (!BodyController.IsInitialized)
            {
                BodyController.InitDefaults((DefaultInitData));
            }
            
            EngineController.RestoreFromModel(saveModel);
            if (!EngineController.IsInitialized)
            {
                EngineController.InitDefaults(DefaultInitData);
            }
            
            // Chassis and trunk fall back on the template and the "car_trunk" storage type, which
            // are the same sources InitDefaults uses.
            Chassis.SetModel(saveModel);
            if (!Chassis.IsInitialized)
            {
                Chassis.Initialize(VehicleTemplate);
            }
            
            TrunkController.SetModel(saveModel);
            if (!TrunkController.IsInitialized)
            {
                TrunkController.Initialize(ModelsManager.ModelsData.ItemStorageTypes["car_trunk"]);
            }
        }

        protected override void OnGetSaveModel(GlobalVehicleSaveModel saveModel)
        {
            saveModel.AddComponentOfSaveModel(EngineController.GetModel());
            saveModel.AddComponentOfSaveModel(GasTank.GetModel());
            saveModel.AddComponentOfSaveModel(BodyController.GetModel());
            saveModel.AddComponentOfSaveModel(Chassis.GetModel());
            saveModel.AddComponentOfSaveModel(TrunkController.GetModel());
        }
    }
}
