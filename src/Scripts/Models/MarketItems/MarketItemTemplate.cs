/*
 * Parses a market item's configuration from the keys item_name, stack_count, price and
 * level_to_unlock; the name defaults to an empty string.
 */
using System;
using Assets.Scripts.Models.Base;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.MarketItems
{
    public class MarketItemTemplate
    {
        public string Name;
        public int CountInStack;
        public Range Price;
        public int PlayerLevelToUnlock;

        public MarketItemTemplate(JSONObject json)
        {
            Name = MyJsonHelper.GetStringField(json, "item_name", String.Empty);
            CountInStack = MyJsonHelper.GetIntField(json, "stack_count");
            Price = MyJsonHelper.GetRange(json["price"]);
            PlayerLevelToUnlock = MyJsonHelper.GetIntField(json, "level_to_unlock");
        }
    }
}
