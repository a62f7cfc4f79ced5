/*
 * Ordered list of inventory save models. It is built either from live Inventory objects or from a
 * JSON array, and it is written back as a JSON array in the same order.
 */
using System;
using System.Collections.Generic;
using Controllers.InventoryData;
using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    public class InventoryBaseListSaveModel
    {
        public List<InventorySaveModel> InventoryList = new List<InventorySaveModel>();

        public InventoryBaseListSaveModel(List<Inventory> inventoryBases)
        {
            foreach (var inventoryBase in inventoryBases)
            {
                // Each live inventory produces its own save model, and list order is preserved.
                InventoryList.Add(inventoryBase.GetInventoryBaseSaveModel());
            }
        }

        public InventoryBaseListSaveModel(JSONObject jsonObject)
        {
            // Expects an array in which each element is one inventory.
            foreach (JSONObject inventoryData in jsonObject.list)
            {
                InventoryList.Add(new InventorySaveModel(inventoryData));
            }
        }

        public JSONObject GetSerializedJson()
        {
            // The array type keeps the output readable by the JSON constructor above.
            var json = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var inventorySaveModel in InventoryList)
            {
                json.Add(inventorySaveModel.GetSerializedJson());
            }

            return json;
        }
    }
}
