/*
 * Saves a radio tower's parts as a map from a string key to RadioTowerPartSaveModel, nested under
 * radio_tower_parts_save_model. Restoring always starts from a new, empty dictionary, so a save
 * without that key restores as empty rather than null. The next save then writes the key again,
 * with no entries. Only a null dictionary leaves the key out.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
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
            RepairPartState = new Dictionary<string, RadioTowerPartSaveModel>();
            
            if (componentJson.HasField("radio_tower_parts_save_model"))
            {
                Dictionary<string, JSONObject> list = MyJsonHelper.ConvertToDictStringObject(componentJson["radio_tower_parts_save_model"]);

                foreach (KeyValuePair<string, JSONObject> partPair in list)
                {
                    // Each entry's JSON value is handed whole to the RadioTowerPartSaveModel JSON
                    // constructor, which reads its condition and inventory.
                    RepairPartState.Add(partPair.Key, new RadioTowerPartSaveModel(partPair.Value));
                }
            }
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = base.GetSerializedJson();

            if (RepairPartState != null)
            {
                JSONObject partStateJson = new JSONObject(JSONObject.Type.ARRAY);
                
                foreach (KeyValuePair<string, RadioTowerPartSaveModel> part in RepairPartState)
                {
                    // The dictionary key becomes the name each part is stored under.
                    partStateJson.AddField(part.Key, part.Value.GetSerializedJson());
                }

                compJson.AddField("radio_tower_parts_save_model", partStateJson);
            }

            return compJson;
        }
    }
}
