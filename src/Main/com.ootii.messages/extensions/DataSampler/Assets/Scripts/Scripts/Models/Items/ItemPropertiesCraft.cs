/*
 * Reads an item's optional "craft_properties" block into crafting settings. These cover a category
 * (falling back to "common"), handcraft and workbench flags, a player level requirement (falling
 * back to 1), unlock costs, craft time, a recipe of ingredient names to counts, a
 * ConversionOfItem, timed products and an item colour. Products is filled only when the "products"
 * field exists and is not JSON null. Initialized becomes true only after every part has been read.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    public class ItemPropertiesCraft
    {
        public ItemPropertiesCraft(JSONObject itemJson)
        {
            Initialized = false;

            if (!itemJson.HasField("craft_properties"))
                return;

            var craftingInfo = itemJson["craft_properties"];
            BasePlant = craftingInfo.GetStringField("base_plant");
            CraftCategory = craftingInfo.GetStringField("craft_category", "common");
            Handcraftable = craftingInfo.GetBoolField("handcraftable", false);
            PlayerLevelRequirement = craftingInfo.GetIntField("player_level_requirement", 1);
            SkillPointsToUnlock = craftingInfo.GetIntField("skill_points_to_unlock", 0);
            UnlockedByDefault = craftingInfo.GetBoolField("unlocked_by_default", false);
            CraftTime = craftingInfo.GetFloatField("craft_time", 0);
            CraftPointsToLearn = craftingInfo.GetFloatField("craft_points_to_learn", 0);
            NeedWorkbench = craftingInfo.GetBoolField("need_workbench", false);

            // ConstructionCustomObject drops 80% of these counts, at least 1 each, when it is
            // destroyed.
            Recipe = craftingInfo.GetDictStringInt("recipe");
            // The conversion is built from the whole craft block, not from a sub-field.
            Conversion = new ConversionOfItem(craftingInfo);

            // Products is never null once the block exists; it stays empty when the field is
            // missing or JSON null.
            Products = new Dictionary<string, float>();
            if (craftingInfo.HasField("products") && !craftingInfo["products"].IsNull)
            {
                var craftTempl = craftingInfo["products"];
                // Each list entry maps its "name" to its "hour_to_spawn". A repeated name
                // overwrites the earlier value, so the last entry wins.
                foreach (var productTempl in craftTempl.list)
                    Products[productTempl.GetStringField("name")] = productTempl.GetFloatField("hour_to_spawn");
            }

            ItemColor = craftingInfo.GetColorField("item_color");

            Initialized = true;
        }

        public string CraftCategory { get; private set; }
        public bool Handcraftable { get; private set; }
        public int PlayerLevelRequirement { get; private set; }
        public int SkillPointsToUnlock { get; private set; }
        public bool UnlockedByDefault { get; private set; }

        public float CraftTime { get; private set; }
        public float CraftPointsToLearn { get; private set; }
        public bool NeedWorkbench { get; private set; }
        public Dictionary<string, int> Recipe { get; private set; }
        public ConversionOfItem Conversion { get; private set; }
        public Dictionary<string, float> Products { get; private set; }

        public string BasePlant { get; private set; }
        public Color ItemColor { get; private set; }
        public bool Initialized { get; private set; }
    }
}
