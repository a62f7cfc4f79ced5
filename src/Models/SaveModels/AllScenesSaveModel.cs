/*
 * Holds one SceneSaveModel per scene name and converts the set to and from a JSON object whose
 * "ScenesData" field maps scene names to scene bodies.
 */
using System.Collections.Generic;

namespace Models.SaveModels
{
    public class AllScenesSaveModel
    {
        public Dictionary<string, SceneSaveModel> ScenesData;

        public AllScenesSaveModel(JSONObject scenesDataJson)
        {
            ScenesData = new Dictionary<string, SceneSaveModel>();
            // Expects "ScenesData" to be present. Each key becomes both the dictionary key and the
            // scene name passed to SceneSaveModel.
            var keys = scenesDataJson["ScenesData"].keys;
            foreach (var key in keys)
            {
                ScenesData[key] = new SceneSaveModel(scenesDataJson["ScenesData"][key], key);
            }
        }

        public AllScenesSaveModel()
        {
            ScenesData = new Dictionary<string, SceneSaveModel>();
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            var scenesDataJson = new JSONObject();
            foreach (var kvPair in ScenesData)
            {
                // Field names mirror the dictionary keys, so the loading constructor can read them
                // back.
                scenesDataJson.AddField(kvPair.Key, kvPair.Value.GetSerializedJson());
            }

            json.AddField("ScenesData", scenesDataJson);

            return json;
        }
    }
}
