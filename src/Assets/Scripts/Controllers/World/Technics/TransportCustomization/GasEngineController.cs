/*
 * Models a gas engine as three wearable parts (oil, belts and spark plugs), each held in an item
 * slot. The engine counts as working only while all three slots hold an item with condition above
 * zero. The constructor creates the parts with their wear rates but no slots. InitDefaults or
 * RestoreFromModel must run before any condition, save or IsWorking call. ClearOnDestroy detaches
 * each part's slot listener.
 */
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.TechSaveModels;
using Assets.Scripts.Models.Transport;

namespace Assets.Scripts.Controllers.World.Technics.TransportCustomization
{
    public class GasEngineController
    {
        public TechPartController OilPlacer;
        public TechPartController BeltPlacer;
        public TechPartController SparkPlugsPlacer;

        public GasEngineController()
        {
            // Rates differ per part: spark plugs wear fastest at 0.015, then oil at 0.011 and
            // belts at 0.008 per unit of speed.
            OilPlacer = new TechPartController("ui-car_part-oil", 0.011f);
            BeltPlacer = new TechPartController("ui-car_part-belts", 0.008f);
            SparkPlugsPlacer = new TechPartController("ui-car_part-spark_plugs", 0.015f);
        }

        public void InitDefaults(TransportDefaultInitData defaultData)
        {
            OilPlacer.InitDefault(defaultData.EngineOilItemHolderSaveModel);
            BeltPlacer.InitDefault(defaultData.EngineBeltsItemHolderSaveModel);
            SparkPlugsPlacer.InitDefault(defaultData.EngineSparkPlugsItemHolderSaveModel);
        }

        public void RecalculateCondition(float speedValue)
        {
            // Each call takes rate times speed from each part. At speed 10 the oil loses 0.11, the
            // belts 0.08 and the plugs 0.15.
            OilPlacer.RecalculateCondition(speedValue);
            BeltPlacer.RecalculateCondition(speedValue);
            SparkPlugsPlacer.RecalculateCondition(speedValue);
        }

        public bool IsWorking()
        {
            return OilPlacer.IsWorking() && SparkPlugsPlacer.IsWorking() && BeltPlacer.IsWorking();
        }

        public ComponentOfSaveModel GetModel()
        {
            var model = new GasEngineSaveModelComponent();
            model.OilItemSlotSaveModel = OilPlacer.TechPartSlot.GetModel();
            model.BeltItemSlotSaveModel = BeltPlacer.TechPartSlot.GetModel();
            model.SparkPlugsItemSlotSaveModel = SparkPlugsPlacer.TechPartSlot.GetModel();
            return model;
        }

        public void RestoreFromModel(BaseComponentsSaveModel saveModel)
        {
            // Without a saved engine component the parts are left as they were.
            var component = saveModel.GetComponentByType(GasEngineSaveModelComponent.StringName);
            if (component != null)
            {
                var model = component as GasEngineSaveModelComponent;

                OilPlacer.SetModel(model.OilItemSlotSaveModel);
                BeltPlacer.SetModel(model.BeltItemSlotSaveModel);
                SparkPlugsPlacer.SetModel(model.SparkPlugsItemSlotSaveModel);
            }
        }

        public void ClearOnDestroy()
        {
            OilPlacer.ClearOnDestroy();
            BeltPlacer.ClearOnDestroy();
            SparkPlugsPlacer.ClearOnDestroy();
        }
    }
}
