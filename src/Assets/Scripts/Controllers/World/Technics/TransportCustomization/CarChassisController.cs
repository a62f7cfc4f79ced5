/*
 * Holds a vehicle's four wheels as wear-tracking tech parts and saves or restores what each wheel
 * slot holds. Initialize creates new parts and fills them from the pickup's default data. SetModel
 * also creates new parts but fills them from saved slots, and falls back to the defaults when no
 * chassis component was saved. Both paths end by setting IsInitialized. RecalculateCondition
 * passes the same speed and time to every wheel.
 */
using Controllers.MainManagers;
using Models;
using Models.Interactive.Electricity;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.TechSaveModels;

namespace Controllers.World.Technics.TransportCustomization
{
    public class CarChassisController : GameObjectIndependentComponent
    {
        /// <summary>
        /// Set only after the parts have been created and filled, so it can be checked before the
        /// wheels are read.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Scene-side wheel controllers assigned outside this class; InitializeWheelControllers
        /// pairs each one with the matching part below.
        /// </summary>
        public TransportWheelController WheelFrontRightController;
        public TransportWheelController WheelFrontLeftController;
        public TransportWheelController WheelRearRightController;
        public TransportWheelController WheelRearLeftController;

        public TechPartController WheelFrontRight;
        public TechPartController WheelFrontLeft;
        public TechPartController WheelRearRight;
        public TechPartController WheelRearLeft;


        public override void Initialize(TemplateBase template)
        {
            // The parts must exist before InitDefaults fills them. The template argument is not
            // used.
            MainInitialization();
            InitDefaults();
            IsInitialized = true;
        }

        private void MainInitialization()
        {
            // All four wheels get the same 0.006 wear rate. Their names are key-style strings
            // passed as the part's localized name.
            WheelFrontRight = new TechPartController("ui-car_part-fr_wheel", 0.006f);
            WheelFrontLeft = new TechPartController("ui-car_part-fl_wheel", 0.006f);
            WheelRearRight = new TechPartController("ui-car_part-rr_wheel", 0.006f);
            WheelRearLeft = new TechPartController("ui-car_part-rl_wheel", 0.006f);
        }

        private void InitializeWheelControllers()
        {
            WheelFrontRightController.Initialize(WheelFrontRight);
            WheelFrontLeftController.Initialize(WheelFrontLeft);
            WheelRearRightController.Initialize(WheelRearRight);
            WheelRearLeftController.Initialize(WheelRearLeft);
        }

        private void InitDefaults()
        {
            // Every chassis takes its defaults from the "player_pickup" entry, and all four wheels
            // get the same default holder model.
            var defaultData = ModelsManager.ModelsData.TransportDefaultInits["player_pickup"];

            WheelFrontRight.InitDefault(defaultData.WheelItemHolderSaveModel);
            WheelFrontLeft.InitDefault(defaultData.WheelItemHolderSaveModel);
            WheelRearRight.InitDefault(defaultData.WheelItemHolderSaveModel);
            WheelRearLeft.InitDefault(defaultData.WheelItemHolderSaveModel);
        }

        public void RecalculateCondition(float speedValue, float deltaTime)
        {
            WheelFrontLeft.RecalculateCondition(speedValue, deltaTime);
            WheelFrontRight.RecalculateCondition(speedValue, deltaTime);
            WheelRearLeft.RecalculateCondition(speedValue, deltaTime);
            WheelRearRight.RecalculateCondition(speedValue, deltaTime);
        }

        public override ComponentOfSaveModel GetModel()
        {
            var model = new CarChassisSaveModelComponent();
            // Only slot contents are saved. Names and wear rates come back from MainInitialization
            // on load.
            model.WheelFrontRight = WheelFrontRight.TechPartSlot.GetModel();
            model.WheelFrontLeft = WheelFrontLeft.TechPartSlot.GetModel();
            model.WheelRearRight = WheelRearRight.TechPartSlot.GetModel();
            model.WheelRearLeft = WheelRearLeft.TechPartSlot.GetModel();

            return model;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // Parts are created first so that both branches below have objects to fill.
            MainInitialization();

            var component = saveModel.GetComponentByType(CarChassisSaveModelComponent.StringName);
            if (component != null)
            {
                var model = component as CarChassisSaveModelComponent;

                WheelFrontRight.SetModel(model.WheelFrontRight);
                WheelFrontLeft.SetModel(model.WheelFrontLeft);
                WheelRearRight.SetModel(model.WheelRearRight);
                WheelRearLeft.SetModel(model.WheelRearLeft);
            }
            else
            {
                // With no saved chassis component, the wheels get the pickup defaults, the same as
                // in a fresh Initialize.
                InitDefaults();
            }

            IsInitialized = true;
        }
    }
}
