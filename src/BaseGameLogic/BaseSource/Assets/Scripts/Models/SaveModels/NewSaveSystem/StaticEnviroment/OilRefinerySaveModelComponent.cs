/*
 * Records when an oil refinery last spawned output and what its result inventory holds, extending
 * the base component JSON with two snake_case keys.
 */
using System;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment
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

        /// <summary>
        /// Both keys are optional here: a missing last_spawn_time leaves LastSpawnTime unchanged
        /// (DateTime.MinValue on a new instance), and a missing result_inventory leaves the
        /// inventory as it was.
        /// </summary>
        public override void RestoreFromJson(JSONObject componentJson)
        {
            if (componentJson.HasField("last_spawn_time"))
            {
                this.LastSpawnTime = Convert.ToDateTime(MyJsonHelper.GetStringField(componentJson, "last_spawn_time"));
            }

            if (componentJson.HasField("result_inventory"))
            {
                this.ResultInventorySaveModel = new InventorySaveModel(componentJson["result_inventory"]);
            }
        }

        public override JSONObject GetSerializedJson()
        {
            var baseJson = base.GetSerializedJson();

            baseJson.AddField("last_spawn_time", LastSpawnTime.ToString("o"));
            // Unlike restore, saving writes both keys unconditionally, so ResultInventorySaveModel
            // must be set before this is called.
            baseJson.AddField("result_inventory", ResultInventorySaveModel.GetSerializedJson());

            return baseJson;
        }
    }
}
