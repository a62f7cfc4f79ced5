/*
 * Builds one player level's settings from JSON: the experience divider (0 when absent), the points
 * reward (1 when absent) and item rewards whose ids are resolved to items through the item pool.
 */
using System.Collections.Generic;
using Models.Items;
using Tools.WorkWithFiles;


namespace Models.PlayerLevel {
    public class LevelTemplate {
        public string LevelTag;
        public int ExperienceDivider;
        public int PointsReward;
        public Dictionary<ItemBase, int> ItemsReward;

        public LevelTemplate(string levelTag, JSONObject data) {
            LevelTag = levelTag;
            ExperienceDivider = MyJsonHelper.GetIntField(data, "divider", 0);
            PointsReward = MyJsonHelper.GetIntField(data, "points_reward", 1);

            Dictionary<string, int> itemsReward = MyJsonHelper.GetDictStringInt(data, "item_reward");
            ItemsReward = new Dictionary<ItemBase, int>();
            // Dictionary.Add throws if two ids resolve to the same ItemBase.
            foreach (var pair in itemsReward) {
                ItemsReward.Add(FactoryManager.ItemBasePool.GetItem(pair.Key), pair.Value);
            }
        }
    }
}
