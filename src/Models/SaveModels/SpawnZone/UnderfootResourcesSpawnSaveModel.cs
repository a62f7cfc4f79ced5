/*
 * Records a remaining amount for each string-keyed underfoot resource, together with the time of
 * the save, and converts this to and from JSON.
 */
using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.SaveModels.SpawnZone
{
    public class UnderfootResourcesSpawnSaveModel
    {   
        public Dictionary<string,int> RemainingAmountResources;
        public DateTime SaveTime;

        public UnderfootResourcesSpawnSaveModel(JSONObject saveData = null)
        {
            // Without saveData, or without "remaining_amount_resources", RemainingAmountResources
            // stays null, so callers must check it for null.
            if (saveData != null)
            {
                SaveTime = Convert.ToDateTime(MyJsonHelper.GetStringField(saveData, "save_time"));
                if (saveData.HasField("remaining_amount_resources"))
                {
                    RemainingAmountResources = MyJsonHelper.ConvertToDictStringInt(saveData["remaining_amount_resources"]);
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("save_time",SaveTime.ToString("o"));
            // An empty dictionary is not written, so it reloads as null rather than empty. For
            // example, saving an empty dictionary and loading it back gives
            // RemainingAmountResources == null.
            if (RemainingAmountResources != null && RemainingAmountResources.Count > 0)
            {
                var resourcesJson = new JSONObject();
                foreach (var keyValuePair in RemainingAmountResources)
                {
                    resourcesJson.AddField(keyValuePair.Key, keyValuePair.Value);
                }
                
                json.AddField("remaining_amount_resources", resourcesJson);
            }

            return json;
        }
    }
}
