/*
 * Reads the optional "craft_properties" block of an item JSON: crafting category and order, unlock
 * requirements, craft time, whether a workbench is needed, the ingredient recipe, timed products
 * and a display color. Initialized is true only when the block exists. Otherwise every property
 * keeps its type default, so Recipe and Products are null.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.Items
{
    public class ItemPropertiesCraft
    {
        public ItemPropertiesCraft(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("craft_properties"))
            {
                JSONObject json = itemJson["craft_properties"];
                BasePlant = MyJsonHelper.GetStringField(json, "base_plant", string.Empty);
                CraftCategory = MyJsonHelper.GetStringField(json, "craft_category", "common");
                CraftCategoryOrder = MyJsonHelper.GetIntField(json, "craft_category_order", 0);
                Handcraftable = MyJsonHelper.GetBoolField(json, "handcraftable", false);
                // A missing key reads as level 1, while the other integer keys here fall back to
                // 0.
                PlayerLevelRequirement = MyJsonHelper.GetIntField(json, "player_level_requirement", 1);
                SkillPointsToUnlock = MyJsonHelper.GetIntField(json, "skill_points_to_unlock", 0);

                UnlockedByDefault = MyJsonHelper.GetBoolField(json, "unlocked_by_default", false);
                CraftTime = MyJsonHelper.GetFloatField(json, "craft_time", 0);
                CraftPointsToLearn = MyJsonHelper.GetFloatField(json, "craft_points_to_learn", 0);
                NeedWorkbench = MyJsonHelper.GetBoolField(json, "need_workbench", false);
                Recipe = MyJsonHelper.GetDictStringInt(json, "recipe");
                // Products is created even when "products" is missing or null, so in an
                // initialized instance it is never null, though it may be empty.
                Products = new Dictionary<string, float>();
                if (json.HasField("products") && !json["products"].IsNull)
                {
                    JSONObject products = json["products"];
                    foreach (var productJSON in products.list)
                    {
                        // Each product entry maps its "name" to its "hour_to_spawn" value. The
                        // indexer overwrites, so when two entries share a name the later one wins.
                        Products[MyJsonHelper.GetStringField(productJSON, "name", string.Empty)] =
                        MyJsonHelper.GetFloatField(productJSON, "hour_to_spawn", 0f); 
                    }
                }

                ItemColor = MyJsonHelper.GetColorField(json, "item_color");
                
                Initialized = true;
            }
        }

        public string CraftCategory { get; private set; }

        public int CraftCategoryOrder { get; private set; }

        public bool Handcraftable { get; private set; }

        public int PlayerLevelRequirement { get; private set; }

        public int SkillPointsToUnlock { get; private set; }

        public bool UnlockedByDefault { get; private set; }

        public float CraftTime { get; private set; }

        public float CraftPointsToLearn { get; private set; }

        public bool NeedWorkbench { get; private set; }

        public Dictionary<string, int> Recipe { get; private set; }

        public Dictionary<string, float> Products { get; private set; }

        public string BasePlant { get; private set; }

        public Color ItemColor { get; private set; }
        
        public bool Initialized { get; private set; }
    }
}
