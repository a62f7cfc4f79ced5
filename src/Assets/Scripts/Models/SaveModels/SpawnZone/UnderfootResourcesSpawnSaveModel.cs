/*
 * Stores how much of each resource remains, keyed by string, together with the time of saving, and
 * converts it to and from a JSONObject.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.SpawnZone
{
    public class UnderfootResourcesSpawnSaveModel
    {
        public Dictionary<string, int> RemainingAmountResources;
        public DateTime SaveTime;

        public UnderfootResourcesSpawnSaveModel(JSONObject saveData = null)
        {
            if (saveData != null)
            {
                SaveTime = Convert.ToDateTime(saveData.GetStringField("save_time"));
                if (saveData.HasField("remaining_amount_resources"))
                {
                    // Without this key RemainingAmountResources stays null. Because
                    // GetSerializedJson omits an empty dictionary, saving an empty one and loading
                    // it back also gives null.
                    RemainingAmountResources = MyJsonHelper.ConvertToDictStringInt(saveData["remaining_amount_resources"]);
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject json = new JSONObject();
            json.AddField("save_time", SaveTime.ToString("o"));
            if (RemainingAmountResources != null && RemainingAmountResources.Count > 0)
            {
                JSONObject remainingAmountResourcesDictJson = new JSONObject();
                // Each entry becomes a field of a nested object; for example, a key "a" with value
                // 3 is written as {"a":3}.
                foreach (KeyValuePair<string, int> pair in RemainingAmountResources)
                {
                    remainingAmountResourcesDictJson.AddField(pair.Key, pair.Value);
                }
                json.AddField("remaining_amount_resources", remainingAmountResourcesDictJson);
            }

            return json;
        }
    }
}
