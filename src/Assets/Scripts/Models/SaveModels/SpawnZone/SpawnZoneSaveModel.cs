/*
 * Saves a spawn zone and the placers it owns, reading them from and writing them to a JSONObject.
 * The zone keeps its id, spawn time, the kind of placers it owns and the placers' own save models.
 * The placer kind decides which model type each saved placer entry is rebuilt as.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.SpawnZone
{
    public class SpawnZoneSaveModel
    {
        public string ZoneId;
        public DateTime SpawnTime;
        public string PlacersType;
        public List<PlacerBaseSaveModel> PlacerSaveModels; //список объектов, которые привязаны к этой спавн зоне

        /// <summary>
        /// Passing null leaves every field at its default, including a null PlacerSaveModels list,
        /// which GetSerializedJson accepts.
        /// </summary>
        public SpawnZoneSaveModel(JSONObject saveData = null)
        {
            if (saveData != null)
            {
                ZoneId = saveData.GetStringField("ZoneId");
                // PlacersType must be read before the placer loop, because CreatePlacerSaveModel
                // chooses the model type from it.
                PlacersType = saveData.GetStringField("PlacersType");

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
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField("ZoneId", ZoneId);
            jsonObject.AddField("PlacersType", PlacersType);
            jsonObject.AddField("SpanwTime", SpawnTime.ToString("o"));
            // An empty or null list writes no Placers key; loading that save then gives an empty
            // list, not null.
            if (PlacerSaveModels != null && PlacerSaveModels.Count > 0)
            {
                JSONObject placerSaveModelsJsonObject = new JSONObject(JSONObject.Type.ARRAY);
                foreach (PlacerBaseSaveModel placerSaveModel in PlacerSaveModels)
                {
                    placerSaveModelsJsonObject.Add(placerSaveModel.GetSerializedJson());
                }
                jsonObject.AddField("Placers", placerSaveModelsJsonObject);
            }
            return jsonObject;
        }

        private PlacerBaseSaveModel CreatePlacerSaveModel(JSONObject item)
        {
            // The match is exact and case-sensitive: "Resource" gives a resource placer, "Animal"
            // a life-form placer, and any other value the base model.
            if (PlacersType == "Resource") return new ResourcePlacerSaveModel(item);
            if (PlacersType == "Animal") return new LifeFormPlacerSaveModel(item);
            return new PlacerBaseSaveModel(item);
        }
    }
}
