/*
 * Save form of one inventory as an ordered list of slot save models. It loads from and writes to a
 * "Slots" field, and it can rebuild a live Inventory from itself.
 */
using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.World.Base;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    public class InventorySaveModel
    {
        public List<InventorySlotSaveModel> Slots = new List<InventorySlotSaveModel>();

        public InventorySaveModel()
        {
        }

        public InventorySaveModel(JSONObject jsonObject)
        {
            // A missing or null "Slots" field leaves the slot list empty instead of failing.
            if (jsonObject.HasField("Slots") && !jsonObject["Slots"].IsNull)
            {
                foreach (JSONObject slotData in jsonObject["Slots"].list)
                {
                    Slots.Add(new InventorySlotSaveModel(slotData));
                }
            }
        }

        public Inventory BuildInventoryBase()
        {
            // Inventory builds itself from this model, so slot order here becomes its slot order.
            return new Inventory(this);
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            var slotSaveModels = new JSONObject();
            for (int i = 0; i < Slots.Count; i++)
            {
                // Slots are appended by index to keep their positions.
                slotSaveModels.Add(Slots[i].GetSerializedJson());
            }

            json.AddField("Slots", slotSaveModels);
            return json;
        }
    }
}
