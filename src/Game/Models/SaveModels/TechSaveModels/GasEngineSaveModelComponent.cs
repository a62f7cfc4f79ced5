/*
 * Persists the three item slots of a gas engine (oil, spark plugs, belt) as one component of a
 * larger save. Each slot writes its own JSON under a fixed key, and restoring builds fresh slot
 * models from the same keys. The ComponentType set in the constructor tags the component as
 * "gas_engine_data".
 */
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using UnityEngine;

namespace Models.SaveModels.TechSaveModels
{
    public class GasEngineSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "gas_engine_data";
        public InventorySlotSaveModel OilItemSlotSaveModel;
        public InventorySlotSaveModel SparkPlugsItemSlotSaveModel;
        public InventorySlotSaveModel BeltItemSlotSaveModel;

        public GasEngineSaveModelComponent()
        {
            ComponentType = StringName;
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject json = new JSONObject();

            // All three slots must be assigned before serializing; the keys written here are the
            // ones RestoreFromJson reads back.
            json.AddField("OilPlacer", OilItemSlotSaveModel.GetSerializedJson());
            json.AddField("SparkPlugsPlacer", SparkPlugsItemSlotSaveModel.GetSerializedJson());
            json.AddField("BeltPlacer", BeltItemSlotSaveModel.GetSerializedJson());
            
            return json;
        }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            OilItemSlotSaveModel =
                new InventorySlotSaveModel(componentJson["OilPlacer"]);
            SparkPlugsItemSlotSaveModel =
                new InventorySlotSaveModel(componentJson["SparkPlugsPlacer"]);
            BeltItemSlotSaveModel =
                new InventorySlotSaveModel(componentJson["BeltPlacer"]);
        }
    }
}
