using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.World.Technics.TransportCustomization;
using Models;
using Models.Interactive;
using Models.Interactive.Interfaces;
using Models.ResourcesData;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;
using Models.Transport;
using Tools;
using UnityEngine;

namespace Controllers.World.Technics
{
    public class MainCarController : GameObjectMainComponent, IBaseInteractive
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

        public TransportTemplate TransportTemplateData { get; set; }
        public TransportDefaultInitData TransportDefaultInitData { get; set; }

        public float SpeedValue { get; private set; }
        
        private bool _initialized = false;

        protected override void OnInitialize(TemplateBase template)
        {
            TransportTemplateData = template as TransportTemplate;
            MainInitialization();
            
            TrunkController.Initialize(ModelsManager.ModelsData.ItemStorageTypes["car_trunk"]);
            
            InitDefaults();
            _initialized = true;
        }

        private void MainInitialization()
        {
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            TransportDefaultInitData = ModelsManager.ModelsData.TransportDefaultInits["player_pickup"];
            CarPhysicsController = GetComponent<ICarPhysicsAdapter>();
            
            RotationReset.Initialize(CachedTransform);
            DrivingControls.Initialize(this);
            DashboardController.Initialize(this);
            HoodController.Initialize(this);
            BodyController = new TransportBodyController(CarBodyMaterial);
            GasTank = new GasTankController();
            EngineController = new GasEngineController();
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
            if (RotationReset.Respawn())
                return true;
            
            if(_player.PlayerStatsController.IsUnderWater)
                return true;
            
            _player.WorldInteractionController.EnterCar(this);
            return true;
        }

        public bool IsUsing()
        {
            return _player.WorldInteractionController.CarController == this;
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
            return BodyController.Condition > 0 && EngineController.IsWorking() && GasTank.HasGas();
        }

        private bool IsPlayerInside()
        {
            return _player.WorldInteractionController.CarController == this;
        }

        private void RecalculateSpeed(float deltaTime)
        {
            SpeedValue = deltaTime * Mathf.Abs(CarPhysicsController.GetCurrentSpeedInKph());
        }

        private void RecalculateConditions(float speedValue)
        {
            BodyController.RecalculateCondition(speedValue);
            Chassis.RecalculateCondition(speedValue);
            GasTank.RecalculateCondition(speedValue);
            EngineController.RecalculateCondition(speedValue);
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            CarSaveModel carSaveModel = saveModel as CarSaveModel;
            TransportTemplateData = ModelsManager.ModelsData.Transports[carSaveModel.TemplateName];
            MainInitialization();
            
            BodyController.RestoreFromModel(carSaveModel);
            EngineController.RestoreFromModel(carSaveModel);
            TrunkController.SetModel(carSaveModel);
            GasTank.RestoreFromModel(carSaveModel);
            
            _initialized = true;
        }

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            CarSaveModel carSaveModel = new CarSaveModel();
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
    }
}
