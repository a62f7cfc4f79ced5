/*
 * Save form of an item stack: name, amount, ammo, fluid, condition and last-showing time. The name
 * "ItemHolderNull" marks an empty holder both in JSON and in memory. When that name is seen, the
 * other fields are skipped on both read and write. BuildItemHolder turns the model back into a
 * live ItemHolder through the item holder factory.
 */
using Controllers.World.Base;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    public class ItemHolderSaveModel
    {
        public string ItemName;
        public int Amount;
        public int AmmoAmount;
        public float FluidAmount;
        public float Condition;
        public string LastShowingTime;

        public ItemHolderSaveModel()
        {
        }

        public ItemHolderSaveModel(JSONObject jsonObject)
        {
            // A holder without a name is treated as empty.
            if (!jsonObject.HasField("ItemName"))
            {
                ItemName = "ItemHolderNull";
            }
            else
            {
                ItemName = jsonObject["ItemName"].str;
            }

            if (ItemName == "ItemHolderNull")
            {
                return;
            }

            // "Amount" is required for a real item. The other numeric fields default to 0 when
            // absent.
            Amount = (int) jsonObject["Amount"].n;
            AmmoAmount = jsonObject.HasField("AmmoAmount") ? (int) jsonObject["AmmoAmount"].n : 0;
            FluidAmount = jsonObject.HasField("FluidAmount") ? jsonObject["FluidAmount"].n : 0;
            Condition = jsonObject.HasField("Condition") ? jsonObject["Condition"].n : 0;
            LastShowingTime = MyJsonHelper.GetStringField(jsonObject, "LastShowingTime", string.Empty);
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            // Normalises a null or empty name to the marker, so a default-constructed holder saves
            // as empty. Note that this changes ItemName itself.
            if (string.IsNullOrEmpty(ItemName))
            {
                ItemName = "ItemHolderNull";
            }

            json.AddField("ItemName", ItemName);
            if (ItemName == "ItemHolderNull")
            {
                // Empty holders carry only the marker, which the reader checks before it reads
                // "Amount".
                return json;
            }

            json.AddField("Amount", Amount);
            json.AddField("AmmoAmount", AmmoAmount);
            json.AddField("FluidAmount", FluidAmount);
            json.AddField("Condition", Condition);
            json.AddField("LastShowingTime", LastShowingTime);
            return json;
        }

        public ItemHolder BuildItemHolder()
        {
            // Only a null or empty name returns ItemHolder.ItemHolderNull here; any other name,
            // the marker string included, goes to the factory.
            if (string.IsNullOrEmpty(ItemName))
            {
                return ItemHolder.ItemHolderNull;
            }

            return FactoryManager.ItemHolderFactory.GetItem(this);
        }
    }
}
