/*
 * LootNode reads one loot table from JSON: a percent chance, an inclusive count range, and item
 * names resolved through FactoryManager.ItemBasePool to amounts. Roll either fails the chance and
 * returns null, or returns a random subset of those items with their fixed amounts.
 * ItemPropertiesLootItems turns each value of an item's "loot_items_properties" object into one
 * node, in iteration order.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Models.Base;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class LootNode
    {
        public int ChanceToRoll;
        public Range CountToRoll;
        public Dictionary<ItemBase, int> ItemsToRoll;

        public LootNode(JSONObject data)
        {
            ChanceToRoll = data.GetIntField("chance_to_roll");
            CountToRoll = data["item_count_to_roll"].GetRange();
            var items = data.GetDictStringInt("items");
            ItemsToRoll = new Dictionary<ItemBase, int>();
            foreach (var itm in items)
                ItemsToRoll.Add(FactoryManager.ItemBasePool.GetItem(itm.Key), itm.Value);
        }

        public Dictionary<ItemBase, int> Roll()
        {
            // Random.Range with ints excludes its max, so the roll is 0 to 99. With <=, a
            // ChanceToRoll of 30 passes on 31 of those 100 values.
            if (UnityEngine.Random.Range(0, 100) <= ChanceToRoll)
            {
                var iterRes = new List<ItemBase>(ItemsToRoll.Keys);
                // Adding 1 makes Max inclusive. For example, Min 1 and Max 3 yields 1, 2 or 3.
                int itemToRollCount = UnityEngine.Random.Range(CountToRoll.Min, CountToRoll.Max + 1);
                // Removes random items until the target count is reached. A count at or above the
                // number of items keeps them all, and a count of 0 leaves an empty result.
                while (iterRes.Count > itemToRollCount)
                    iterRes.RemoveAt(UnityEngine.Random.Range(0, iterRes.Count));

                var res = new Dictionary<ItemBase, int>();
                foreach (var itm in iterRes)
                    res.Add(itm, ItemsToRoll[itm]);
                return res;
            }

            // Null means the chance roll failed, which is distinct from an empty dictionary when
            // the rolled count was 0.
            return null;
        }
    }

    public class ItemPropertiesLootItems
    {
        public List<LootNode> Nodes;

        public ItemPropertiesLootItems(JSONObject itemJson)
        {
            Initialized = false;

            if (!itemJson.HasField("loot_items_properties"))
                return;

            Nodes = new List<LootNode>();
            var nodesJson = itemJson.GetDictStringObject("loot_items_properties");
            foreach (var node in nodesJson)
                Nodes.Add(new LootNode(node.Value));

            Initialized = true;
        }

        public bool Initialized { get; private set; }
    }
}
