/*
 * Reads one reward entry from JSON: an item name, an amount range that defaults to 1 to 1, and a
 * chance that defaults to 100.
 */
using Models.Base;
using Tools.WorkWithFiles;

namespace Models
{
    public class ItemRewardModel
    {
        public ItemRewardModel(JSONObject json)
        {
            ItemName = MyJsonHelper.GetStringField(json, "item_name");
            Amount = MyJsonHelper.GetRange(json["amount"], 1, 1);
            Chance = MyJsonHelper.GetFloatField(json, "chance", 100f);
        }

        public string ItemName { get; set; }
        public Range Amount { get; set; }
        public float Chance { get; set; }
    }
}
