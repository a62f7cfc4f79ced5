/*
 * Saves and restores a spawn zone: its id, spawn time and a list of placer records. When loading,
 * the concrete class of each placer record is chosen by PlacersType.
 */
using Models.SaveModels.SpawnZone;
using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.SaveModels.SpawnZone
{
    public class SpawnZoneSaveModel
    {
        public string ZoneId;
        public DateTime SpawnTime;
        public string PlacersType;
        public List<PlacerBaseSaveModel> PlacerSaveModels;

        /// <summary>
        /// With no saveData every field stays null or default, including PlacerSaveModels.
        /// GetSerializedJson tolerates a null list by omitting "Placers".
        /// </summary>
        public SpawnZoneSaveModel(JSONObject saveData = null)
        {
            if (saveData != null)
            {
                ZoneId = MyJsonHelper.GetStringField(saveData, "ZoneId");
                // PlacersType must be assigned before the placer loop, because
                // CreatePlacerSaveModel reads it to pick each subclass.
                PlacersType = MyJsonHelper.GetStringField(saveData, "PlacersType");
                // The key is spelled "SpanwTime" here and in GetSerializedJson. Both sides must
                // use the same spelling, or existing saves stop loading this value.
                SpawnTime = Convert.ToDateTime(saveData["SpanwTime"].str);
                PlacerSaveModels = new List<PlacerBaseSaveModel>();
                if (saveData.HasField("Placers") && !saveData["Placers"].IsNull)
                {
                    foreach (var item in saveData["Placers"].list)
                    {
                        PlacerSaveModels.Add(CreatePlacerSaveModel(item));
                    }
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("ZoneId", ZoneId);
            json.AddField("PlacersType", PlacersType);
            json.AddField("SpanwTime", SpawnTime.ToString("o"));
            if (PlacerSaveModels != null && PlacerSaveModels.Count > 0 )
            {
                JSONObject placerSaveModelsJson = new JSONObject(JSONObject.Type.ARRAY);
                foreach (var item in PlacerSaveModels)
                {
                    placerSaveModelsJson.Add(item.GetSerializedJson());
                }

                json.AddField("Placers", placerSaveModelsJson);
            }

            return json;
        }

        /// <summary>
        /// Maps PlacersType to a subclass: "Resource" gives ResourcePlacerSaveModel and "Animal"
        /// gives LifeFormPlacerSaveModel. Any other value, null included, falls back to
        /// PlacerBaseSaveModel.
        /// </summary>
        private PlacerBaseSaveModel CreatePlacerSaveModel(JSONObject item)
        {
            if (PlacersType == "Resource") return new ResourcePlacerSaveModel(item);
            if (PlacersType == "Animal") return new LifeFormPlacerSaveModel(item);

            return new PlacerBaseSaveModel(item);
        }
    }
}
