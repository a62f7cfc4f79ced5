/*
 * Holds a bag placed in a scene, with its id, scene name, position, placement time and contained
 * items, and converts it to and from a JSONObject.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.Player
{
    public class PlayerWorldBagSaveModel
    {
        public string BagId;
        public string SceneName;
        public Vector3 Position;
        public DateTime PlaceTime;
        public List<ItemHolderSaveModel> SavedItems;

        public PlayerWorldBagSaveModel()
        {
        }

        public PlayerWorldBagSaveModel(JSONObject data)
        {
            BagId = data.GetStringField("BagId");
            SceneName = data.GetStringField("SceneName");
            Position = data.GetVector3Field("Position");
            // Read with Convert.ToDateTime; GetSerializedJson writes the round-trip "o" format so
            // the value parses back.
            PlaceTime = Convert.ToDateTime(data.GetStringField("PlaceTime"));
            SavedItems = new List<ItemHolderSaveModel>();
            // A missing Items key leaves an empty list, so the item count is 0 rather than null.
            if (data.HasField("Items"))
            {
                foreach (var item in data["Items"].list)
                {
                    SavedItems.Add(new ItemHolderSaveModel(item));
                }
            }

        }

        public JSONObject GetSerializedJson()
        {
            JSONObject serializedJson = new JSONObject();
            serializedJson.AddField("BagId", BagId);
            serializedJson.AddField("SceneName", SceneName);
            serializedJson.AddVector3(Position, "Position");
            serializedJson.AddField("PlaceTime", PlaceTime.ToString("o"));

            JSONObject items = new JSONObject(JSONObject.Type.ARRAY);
            // Items is always written, as an empty array when there are none. SavedItems must be
            // set first, since the parameterless constructor leaves it null.
            for (int i = 0; i < SavedItems.Count; i++)
            {
                items.Add(SavedItems[i].GetSerializedJson());
            }

            serializedJson.AddField("Items", items);

            return serializedJson;
        }
    }
}
