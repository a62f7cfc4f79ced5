/*
 * Save form of one inventory slot, wrapping the item it holds.
 */
using Controllers.World.Base;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    public class InventorySlotSaveModel
    {
        public ItemHolderSaveModel PlacedItemSaveModel;

        public InventorySlotSaveModel()
        {
        }

        public InventorySlotSaveModel(JSONObject modelJson)
        {
            // A missing "PlacedItem", or the string markers "empty" or "ItemHolderNull", all load
            // as an empty holder. Only a non-string value is parsed as an item.
            if (!modelJson.HasField("PlacedItem") || modelJson["PlacedItem"].IsString &&
                (modelJson["PlacedItem"].str == "empty" || modelJson["PlacedItem"].str == "ItemHolderNull"))
            {
                PlacedItemSaveModel = new ItemHolderSaveModel();
            }
            else
            {
                PlacedItemSaveModel = new ItemHolderSaveModel(modelJson["PlacedItem"]);
            }
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            // Empty holders serialize through ItemHolderSaveModel, which writes just the marker
            // name.
            json.AddField("PlacedItem", PlacedItemSaveModel.GetSerializedJson());
            return json;
        }
    }
}
