/*
 * Scene view of a drivable car that wires its driving controls, dashboard, hood, trunk and chassis
 * to body, fuel tank and engine state objects. There are three entry paths: OnInitialize builds
 * from a template with defaults, SetBaseSaveModel restores from a save, and SetDataModel takes
 * over the tank, engine, chassis and trunk inventory of a global-map model. Each path calls
 * MainInitialization first and then sets _initialized, which gates Update. In each frame the
 * player spends in this car, Update runs the controls and wears the body, chassis and engine by a
 * per-frame speed value. In any other frame it stops the car.
 */
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.Map;
using Controllers.MainManagers;
using Controllers.World.Technics.TransportCustomization;
using Models;
using Models.Interactive;
using Models.Interactive.Interfaces;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;
using Models.Transport;
using Tools;
using UnityEngine;

namespace Controllers.World.Technics
{
    public class SceneCarViewController : GameObjectMainComponent, IBaseInteractive
    {
        public ICarPhysicsAdapter CarPhysicsController;

        public Material CarBodyMaterial;
        
        public GameObject PlayerPlaceInCar;
        public GameObject ExitPoint;

        public CarDrivingControls DrivingControls;
        public CarResetRotationController RotationReset;
        
        
        public HeadlightsController Headlights;
        
        public ItemsStorageController TrunkController;
        public CarHoodController HoodController;
        
        public CarDashboardController DashboardController;
        
        
        public TransportBodyController BodyController;
        public GasTankController GasTank;
        public GasEngineController EngineController;
        public CarChassisController Chassis;

        private PlayerViewController _player;

        public VehicleTemplate TransportTemplateData { get; set; }
        public TransportDefaultInitData TransportDefaultInitData { get; set; }

        public float SpeedValue { get; private set; }
        
        /// <summary>
        /// Update returns early until an entry path finishes, because the state objects do not
        /// exist before MainInitialization.
        /// </summary>
        private bool _initialized = false;

        protected override void OnInitialize(TemplateBase template)
        {
            TransportTemplateData = template as VehicleTemplate;
            MainInitialization();
            
            TrunkController.Initialize(ModelsManager.ModelsData.ItemStorageTypes["car_trunk"]);
            
            InitDefaults();
            _initialized = true;
        }

        /// <summary>
        /// Creates new body, tank and engine objects on every call, so callers must restore or
        /// replace that state after it, never before.
        /// </summary>
        private void MainInitialization()
        {
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            // Defaults always come from the "player_pickup" entry, whatever the template is.
            TransportDefaultInitData = ModelsManager.ModelsData.TransportDefaultInits["player_pickup"];
            CarPhysicsController = GetComponent<ICarPhysicsAdapter>();
            
            RotationReset.Initialize(CachedTransform);
            DrivingControls.Initialize(this);
            DashboardController.Initialize(this);
            HoodController.Initialize(this);
            // The body controller is built around CarBodyMaterial, so that field must be set
            // beforehand.
            BodyController = new TransportBodyController(CarBodyMaterial);
            GasTank = new GasTankController();
            // The engine is constructed around the tank it draws fuel from.
            EngineController = new GasEngineController(GasTank);
        }

        private void InitDefaults()
        {
            BodyController.InitDefaults(TransportDefaultInitData);
            GasTank.InitDefaults(TransportDefaultInitData);
            EngineController.InitDefaults(TransportDefaultInitData);
            
            Chassis.Initialize(TransportTemplateData);
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // A successful rotation respawn takes up the interaction, and the player does not
            // enter the car.
            if (RotationReset.Respawn())
                return true;
            
            // Entering is refused while the player is underwater, yet Use still returns true.
            if(_player.GlobalPlayer.PlayerStatsController.IsUnderWater)
                return true;
            
            _player.WorldInteractionController.EnterCar(this);
            EngineController.TurnOn();
            return true;
        }

        public bool IsUsing()
        {
            return _player.WorldInteractionController.CarViewController == this;
        }
        
        public void SwitchHeadlight()
        {
            Headlights.SwitchHeadlight();
        }
        private void Update()
        {
            if(!_initialized)
                return;

            var delta = Time.deltaTime;

            // Only the car the player occupies runs controls, wear and the dashboard. Every other
            // car is stopped each frame.
            if (IsPlayerInside())
            {
                DrivingControls.ManualUpdate(delta);
                RecalculateSpeed(delta);
                RecalculateConditions(SpeedValue);
                DashboardController.ManualUpdate(delta);
            }
            else
                DrivingControls.StopCar();
        }

        public bool CanDrive()
        {
            // Driving needs all three conditions: body condition above zero, a working engine and
            // fuel in the tank.
            return BodyController.Condition > 0 && EngineController.IsWorking && GasTank.HasFuel();
        }

        private bool IsPlayerInside()
        {
            return _player.WorldInteractionController.CarViewController == this;
        }

        private void RecalculateSpeed(float deltaTime)
        {
            // This is km/h times frame seconds, a per-frame wear amount rather than a speed. For
            // example, 72 km/h with a 0.02 s frame gives 1.44. Taking Abs means reversing wears
            // the car too.
            SpeedValue = deltaTime * Mathf.Abs(CarPhysicsController.GetCurrentSpeedInKph());
        }

        private void RecalculateConditions(float speedValue)
        {
            BodyController.RecalculateCondition(speedValue);
            // speedValue already holds the frame time; the engine takes the fuel from the gas tank
            Chassis.RecalculateCondition(speedValue, 1f);
            EngineController.RecalculateCondition(speedValue, 1f);
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            CarSaveModel carSaveModel = saveModel as CarSaveModel;
            TransportTemplateData = ModelsManager.ModelsData.Transports[carSaveModel.TemplateName];
            MainInitialization();
            
            // Restoring runs after MainInitialization, which has just replaced the body, engine
            // and tank with new objects.
            BodyController.RestoreFromModel(carSaveModel);
            EngineController.RestoreFromModel(carSaveModel);
            TrunkController.SetModel(carSaveModel);
            GasTank.SetModel(carSaveModel);
            
            _initialized = true;
        }

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            CarSaveModel carSaveModel = new CarSaveModel();
            // The template name is stored so SetBaseSaveModel can look it up again in Transports.
            carSaveModel.TemplateName = TransportTemplateData.Name;
            carSaveModel.AddComponentOfSaveModel(EngineController.GetModel());
            carSaveModel.AddComponentOfSaveModel(TrunkController.GetModel());
            carSaveModel.AddComponentOfSaveModel(GasTank.GetModel());
            carSaveModel.AddComponentOfSaveModel(BodyController.GetModel());
            return carSaveModel;
        }
        
        private void OnDestroy()
        {
            EngineController.ClearOnDestroy();
        }

        #region Global model

        /// <summary>
        /// Stays null unless SetDataModel ran, and ManualDestroy writes the position back only when
        /// it is set.
        /// </summary>
        private GlobalCarController _globalModel;

        // Fuel still inside the engine plus the fuel in the tank slot
        public float GasLevel
        {
            get { return EngineController.CurrentFuelAmount + GasTank.GetFuelAmount(); }
        }

        public float GetApproxGasLevel()
        {
            // Counts only the tank, unlike GasLevel, which also adds the fuel held in the engine.
            return GasTank.GetFuelAmount();
        }

        public float GetApproxGasLevelCondition()
        {
            // Capped at 1 but not floored. A fill percent of 1.2 reads as 1.
            return Mathf.Min(GasTank.GetFillPercent(), 1f);
        }

        // The view on the scene takes the fuel, engine, chassis and trunk of the car's model on the global map
        public void SetDataModel(GlobalCarController globalModel)
        {
            _globalModel = globalModel;
            TransportTemplateData = globalModel.VehicleTemplate;
            MainInitialization();

            // These take the place of the tank and engine that MainInitialization just made, so
            // the view works on the global model's objects.
            GasTank = globalModel.GasTank;
            EngineController = globalModel.EngineController;
            // Body condition starts from the defaults rather than from the global model.
            BodyController.InitDefaults(TransportDefaultInitData);
            Chassis = globalModel.Chassis;
            GetComponent<CarChassisSceneView>().Initialize(Chassis);
            TrunkController.Initialize(ModelsManager.ModelsData.ItemStorageTypes["car_trunk"]);
            // Initialize runs before the inventory is handed over, so the trunk shows the global
            // model's contents.
            TrunkController.SetInventory(globalModel.TrunkController.GetInventory());

            _initialized = true;
        }

        public GlobalCarController GetGlobalModel()
        {
            return _globalModel;
        }

        // Writes the car's place back to its model and removes the view from the scene
        public void ManualDestroy()
        {
            if (_globalModel != null)
            {
                // Local position and euler angles are written back before the object is destroyed.
                _globalModel.UpdateLocalPosition(CachedTransform.position, CachedTransform.localEulerAngles);
            }

            Destroy(gameObject);
        }

        #endregion
    }
}
