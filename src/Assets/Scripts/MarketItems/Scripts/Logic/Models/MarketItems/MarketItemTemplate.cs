/*
 * Reads one market entry from JSON: item name, stack size, price range and unlock level. A missing
 * name, stack or level falls back to empty or zero, while the price key is read without a presence
 * check.
 */
using Tools.WorkWithFiles;
using Models.Base;

namespace Models.MarketItems
{
    public class MarketItemTemplate
    {
        public string Name;
        public int CountInStack;
        public Range Price;
        public int PlayerLevelToUnlock;

        public MarketItemTemplate(JSONObject json)
        {
            Name = json.GetStringField("item_name", string.Empty);
            CountInStack = json.GetIntField("stack_count", 0);
            Price = json["price"].GetRange(0, 1);
            PlayerLevelToUnlock = json.GetIntField("level_to_unlock", 0);
        }
    }
}
