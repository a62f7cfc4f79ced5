/*
 * Saves a radio tower's repair parts, each a condition value with its own inventory, keyed by a
 * part name string. RadioTowerPartSaveModel converts one part to and from JSON.
 * RadioTowerSaveModelComponent collects the parts in a dictionary nested under
 * "radio_tower_parts_save_model".
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class RadioTowerPartSaveModel
    {
        public float CurrentCondition;
        public InventorySaveModel InventorySaveModel;

        public RadioTowerPartSaveModel()
        {
        }

        public RadioTowerPartSaveModel(JSONObject saveData)
        {
            CurrentCondition = MyJsonHelper.GetFloatField(saveData, "current_condition");

            // The inventory is rebuilt from "inventory_data" on every load, so GetSerializedJson
            // has one to serialize.
            InventorySaveModel = new InventorySaveModel(saveData["inventory_data"]);
        }

        public JSONObject GetSerializedJson()
        {
            var jsonPart = new JSONObject();
            jsonPart.AddField("current_condition", CurrentCondition);
            jsonPart.AddField("inventory_data", InventorySaveModel.GetSerializedJson());
            return jsonPart;
        }
    }

    public class RadioTowerSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "radio_tower_save_model";

        public Dictionary<string, RadioTowerPartSaveModel> RepairPartState;

        public RadioTowerSaveModelComponent()
        {
            ComponentType = StringName;
        }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            // The dictionary is replaced on each restore, so a save without the parts key yields
            // an empty set instead of keeping old parts.
            RepairPartState = new Dictionary<string, RadioTowerPartSaveModel>();
            if (componentJson.HasField("radio_tower_parts_save_model"))
            {
                var conv = MyJsonHelper.ConvertToDictStringObject(componentJson["radio_tower_parts_save_model"]);
                // Dictionary.Add throws on a duplicate key, so each part key may appear only once
                // in the converted object.
                foreach (var pair in conv)
                    RepairPartState.Add(pair.Key, new RadioTowerPartSaveModel(pair.Value));
            }
        }

        public override JSONObject GetSerializedJson()
        {
            var baseJson = base.GetSerializedJson();

            // A null dictionary, as on a record that was never restored, leaves the key out
            // entirely. Otherwise parts "a" and "b" become two entries under the parts key, each
            // holding its own serialized part.
            if (RepairPartState != null)
            {
                var allPartsJson = new JSONObject(JSONObject.Type.ARRAY);
                foreach (var part in RepairPartState)
                {
                    allPartsJson.AddField(part.Key, part.Value.GetSerializedJson());
                }

                baseJson.AddField("radio_tower_parts_save_model", allPartsJson);
            }

            return baseJson;
        }
    }
}
