/*
 * Saves and restores an inventory as a slot count plus an item list in which null marks an empty
 * slot. The JSON constructor reads each field only if it is present. BuildInventoryBase creates an
 * inventory of that size and fills its slots in order. GetSerializedJson writes both fields back
 * out.
 */
using System.Collections.Generic;
using Controllers;
using Models.Items;

namespace Models.SaveModels
{
    public class InventoryBaseSaveModel
    {
		public int SlotAmount;
        public List<ItemHolderSaveModel> Items = new List<ItemHolderSaveModel>();

        public InventoryBaseSaveModel()
        {

        }

        public InventoryBaseSaveModel(JSONObject jsonObject)
        {
	        if (jsonObject.HasField("SlotAmount"))
		        SlotAmount = (int) jsonObject["SlotAmount"].n;
	        if(jsonObject.HasField("Items"))
	        {
		        foreach (JSONObject itemJsonObj in jsonObject["Items"].list)
		        {
			        // JSON nulls are kept as null entries, so later items keep their slot
			        // positions.
			        Items.Add(!itemJsonObj.IsNull ? new ItemHolderSaveModel(itemJsonObj) : null);
				}
	        }
        }

		public InventoryBase BuildInventoryBase()
		{
			var inventory = new InventoryBase();
			inventory.MaxSlotsAmount = SlotAmount;
			inventory.Init();

			int slotCounter = 0;
			foreach (var itemHolderSaveModel in Items)
			{
				// Saved items past the slot count are skipped; for example, 4 slots and 6 items
				// fill slots 0 to 3 and drop the last two.
				if (slotCounter < inventory.Slots.Count)
				{
					inventory.Slots[slotCounter] = itemHolderSaveModel != null
						? FactoryManager.ItemHolderFactory.GetItem(itemHolderSaveModel)
						: null;
				}
				slotCounter ++;
			}

			return inventory;
		}

		public JSONObject GetSerializedJson()
		{
			var jsonObj = new JSONObject();
			jsonObj.AddField("SlotAmount", SlotAmount);
			var itemsList = new JSONObject();
			for(int i=0; i < Items.Count; i++)
			{
				// Empty slots are written as null so the list keeps its positions when read back.
				itemsList.Add(Items[i] == null ? null : Items[i].GetSerializedJson());
			}
			jsonObj.AddField("Items", itemsList);

			return jsonObj;
		}
	}
}
