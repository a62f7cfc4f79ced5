/*
 * Reads a repair part's name, its full condition points (0 when absent) and the amount of each
 * item needed to repair it, with item ids resolved through the item pool.
 */
using System.Collections.Generic;
using Models.Items;
using Tools.WorkWithFiles;

namespace Models {
    public class PrePlacedBuildingRepairPartTemplate
    {
        public string Name;
        public float FullCondition;
        public Dictionary<ItemBase, float> ItemsToRepair;

        public PrePlacedBuildingRepairPartTemplate(JSONObject data) {
            Name = MyJsonHelper.GetStringField(data, "name", string.Empty);
            FullCondition = MyJsonHelper.GetFloatField(data, "max_condition_points", 0f);
            ItemsToRepair = new Dictionary<ItemBase, float>();
            var dictStringFloat = MyJsonHelper.ConvertToDictStringFloat(data["required_items"]);
            foreach (var pair in dictStringFloat) {
                // Indexer assignment means two ids resolving to one item keep the last amount
                // instead of throwing.
                ItemsToRepair[FactoryManager.ItemBasePool.GetItem(pair.Key)] = pair.Value;
            }
        }
    }
}
