/*
 * Reads the optional "loot_items_properties" block into a slot limit and a list of LootNode
 * entries, one for each value of its "nodes" map. Each LootNode looks up its item names in
 * FactoryManager.ItemBasePool when it is constructed rather than when it rolls. Roll later picks a
 * random subset of those items with their configured counts.
 */
using System.Collections.Generic;
using Models.Base;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.Items
{
    public class LootNode
    {
        public int ChanceToRoll;
        public Range CountToRoll;
        public Dictionary<ItemBase, int> ItemsToRoll;

        public LootNode(JSONObject data)
        {
            ChanceToRoll = MyJsonHelper.GetIntField(data, "chance_to_roll", 0);
            CountToRoll = MyJsonHelper.GetRange(data["item_count_to_roll"], 0, 1);
            Dictionary<string, int> items = MyJsonHelper.GetDictStringInt(data, "items");
            ItemsToRoll = new Dictionary<ItemBase, int>();
            foreach (var item in items)
            {
                // Dictionary.Add throws if two names resolve to the same ItemBase.
                ItemsToRoll.Add(FactoryManager.ItemBasePool.GetItem(item.Key), item.Value);
            }
        }

        public Dictionary<ItemBase, int> Roll()
        {
            Dictionary<ItemBase, int> results = new Dictionary<ItemBase, int>();
            // The integer overload of Random.Range excludes its upper bound, so the roll is 0 to
            // 99 and passes when it is at most ChanceToRoll. With a chance of 30, rolls 0 through
            // 30 pass.
            if (Random.Range(0, 100) <= ChanceToRoll)
            {
                List<ItemBase> itemsPool = new List<ItemBase>(ItemsToRoll.Keys);
                // The +1 makes Max inclusive, so a range of 1..3 yields 1, 2 or 3.
                int countToRoll = Random.Range(CountToRoll.Min, CountToRoll.Max + 1);
                // Removes random items until at most countToRoll remain. If the count is at least
                // the pool size, every item is kept.
                while (itemsPool.Count > countToRoll)
                {
                    itemsPool.RemoveAt(Random.Range(0, itemsPool.Count));
                }

                foreach (var item in itemsPool)
                {
                    results.Add(item, ItemsToRoll[item]);
                }
            }
            return results;
        }
    }

    public class ItemPropertiesLootItems
    {
        public int MaxSlotAmount;
        public List<LootNode> Nodes;

        public ItemPropertiesLootItems(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("loot_items_properties"))
            {
                JSONObject json = itemJson["loot_items_properties"];

                MaxSlotAmount = MyJsonHelper.GetIntField(json, "max_slot_amount", 10);
                Nodes = new List<LootNode>();
                Dictionary<string, JSONObject> nodes = MyJsonHelper.GetDictStringObject(json, "nodes");
                foreach (var node in nodes)
                {
                    Nodes.Add(new LootNode(node.Value));
                }

                Initialized = true;
            }
        }

        public bool Initialized { get; private set; }
    }
}
