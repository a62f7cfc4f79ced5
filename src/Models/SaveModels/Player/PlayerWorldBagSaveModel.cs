/*
 * Saves and restores a bag placed in a scene: its id, scene name, position, placement time and
 * contained items. Each item is converted to and from JSON by ItemHolderSaveModel.
 */
using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels.Player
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
            BagId = MyJsonHelper.GetStringField(data, "BagId", "");
            SceneName = MyJsonHelper.GetStringField(data, "SceneName", "");
            Position = MyJsonHelper.GetVector3Field(data, "Position");
            // PlaceTime is written in round-trip "o" format, which Convert.ToDateTime parses back.
            PlaceTime = Convert.ToDateTime(MyJsonHelper.GetStringField(data, "PlaceTime", ""));
            SavedItems = new List<ItemHolderSaveModel>();
            // The "Items" key is optional on read; without it SavedItems stays empty.
            // GetSerializedJson always writes an array, even an empty one, so a bag it saved
            // reloads with the key present.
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
            var json = new JSONObject();

            json.AddField("BagId", BagId);
            json.AddField("SceneName", SceneName);
            MyJsonHelper.AddVector3(json, Position, "Position");
            json.AddField("PlaceTime", PlaceTime.ToString("o"));
            
            var items = new JSONObject(JSONObject.Type.ARRAY);
            for (var i = 0; i < SavedItems.Count; i++)
            {
                items.Add(SavedItems[i].GetSerializedJson());
            }
            json.AddField("Items", items);
            
            return json;
        }
    }
}
