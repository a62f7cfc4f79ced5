/*
 * Holds a garden bed's item name, plant, growth flag, start time, position, rotation and optional
 * inventory; one constructor reads back the JSON that GetSerializedJson writes.
 */
using System;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels {
    public class GardenBedSaveModel {
        public String BaseItemName = String.Empty;
        public String CurrentPlant = String.Empty;
        public bool GrowUp;
        public DateTime StartTime;
        public Vector3 Position;
        public Vector3 Rotation;
        public InventoryBaseListSaveModel InventoryList;

        /// <summary>
        /// Keys read here must match those written in GetSerializedJson; InventoryList stays null
        /// when the key is absent or JSON null.
        /// </summary>
        public GardenBedSaveModel(JSONObject jsonObject) {
            CurrentPlant = jsonObject["CurrentPlant"].str;
            BaseItemName = jsonObject["BaseItemName"].str;
            GrowUp = MyJsonHelper.GetBoolField(jsonObject, "GrowUp");
            // Parses the round-trip ("o") date string that GetSerializedJson writes.
            StartTime = Convert.ToDateTime(jsonObject["StartTime"].str);
            Position = jsonObject.GetVector3Field("Position");
            Rotation = jsonObject.GetVector3Field("Rotation");
            if (jsonObject.HasField("InventoryList") && !jsonObject["InventoryList"].IsNull) {
                InventoryList = new InventoryBaseListSaveModel(jsonObject["InventoryList"]);
            }
        }

        /// <summary>
        /// Constructor for new beds: the names start empty, StartTime has its default value and
        /// there is no inventory.
        /// </summary>
        public GardenBedSaveModel() {
        }

        public JSONObject GetSerializedJson() {
            var result = new JSONObject();
            result.AddField("BaseItemName", BaseItemName);
            result.AddField("CurrentPlant", CurrentPlant);
            result.AddField("GrowUp", GrowUp);
            result.AddField("StartTime", StartTime.ToString("o"));
            result.AddVector3(Position, "Position");
            result.AddVector3(Rotation, "Rotation");
            if (InventoryList != null) {
                result.AddField("InventoryList", InventoryList.GetSerializedJson());
            }
            return result;
        }
    }
}
