/*
 * Component that stores an oil refinery's last spawn time and the contents of its result
 * inventory, both added to the base component JSON.
 */
using System;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class OilRefinerySaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "oil_refinery_save_model";

        public DateTime LastSpawnTime;
        public InventorySaveModel ResultInventorySaveModel;

        public OilRefinerySaveModelComponent()
        {
            ComponentType = StringName;
        }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            // Each key is read only when present, so an absent key leaves the field at its current
            // value, which for a new component is DateTime.MinValue or null.
            if (componentJson.HasField("last_spawn_time"))
            {
                LastSpawnTime = Convert.ToDateTime(MyJsonHelper.GetStringField(componentJson, "last_spawn_time", string.Empty));
            }

            if (componentJson.HasField("result_inventory"))
            {
                ResultInventorySaveModel = new InventorySaveModel(componentJson["result_inventory"]);
            }
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = base.GetSerializedJson();
            // Written in round-trip "o" format, the form RestoreFromJson converts back.
            compJson.AddField("last_spawn_time", LastSpawnTime.ToString("o"));
            compJson.AddField("result_inventory", ResultInventorySaveModel.GetSerializedJson());
            return compJson;
        }
    }
}
