/*
 * Builds the common description of an item from one item JSON object: names, icons, category,
 * package contents, damage, price, stacking and storage settings. The constructor reads each key
 * through MyJsonHelper and passes a fallback value for a missing key. The values are then
 * read-only to other code. ItemCategoryFromString turns the raw category text into the
 * ItemCategory enum, and other code can reuse that mapping because it is public and static.
 */
using System.Collections.Generic;
using Models.Base;
using Tools.LockedData;
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesBase : ItemProperties
    {
        public ItemPropertiesBase(JSONObject itemJson)
        {
            LocalizedName = MyJsonHelper.GetStringField(itemJson, "localized_name", string.Empty);
            LocalizedType = MyJsonHelper.GetStringField(itemJson, "localized_type", "common");
            LocalizedDescription = MyJsonHelper.GetStringField(itemJson, "localized_description", "common");
            Icon = MyJsonHelper.GetStringField(itemJson, "icon", string.Empty);
            CategoryIcon = MyJsonHelper.GetStringField(itemJson, "category_icon", string.Empty);
            // This value is not read from JSON, so every item gets this same prefab name.
            DefaultSpawnPrefab = "default_world_item_prefab";
            string itemCategoryName = MyJsonHelper.GetStringField(itemJson, "item_category", string.Empty);
            // Only the mapped enum is stored, not the raw category text, so after this point an
            // unrecognised category cannot be told apart from "none".
            ItemCategory = ItemCategoryFromString(itemCategoryName);
            ItemsInPackage = MyJsonHelper.GetDictStringInt(itemJson, "items_in_package");
            DamagePoints = MyJsonHelper.GetFloatField(itemJson, "damage_points", 0);
            // The price is held in a LockedInt created here and is assigned through its Value
            // property rather than stored as a plain int.
            ShopPrice = new LockedInt();
            ShopPrice.Value = MyJsonHelper.GetIntField(itemJson, "shop_price", 0);

            IsStackable = MyJsonHelper.GetBoolField(itemJson, "is_stackable", false);
            IsUsedUnderwater = MyJsonHelper.GetBoolField(itemJson, "is_used_underwater", false);
            IsSelectable = MyJsonHelper.GetBoolField(itemJson, "is_selectable", false);
            MaxInSlot = MyJsonHelper.GetIntField(itemJson, "max_in_slot", 1);

            HaveInventory = MyJsonHelper.GetBoolField(itemJson, "have_inventory", false);
            StorageTemplateName =
            MyJsonHelper.GetStringField(itemJson, "storage_prefab_name", string.Empty);

            // The fallback of -1 keeps a missing key apart from any configured count of zero or
            // more.
            MaxCountOnScene = MyJsonHelper.GetIntField(itemJson, "max_count_on_scene", -1);
        }

        public string LocalizedName { get; private set; }

        public string LocalizedType { get; private set; }

        public string LocalizedDescription { get; private set; }

        public string Icon { get; private set; }

        public string CategoryIcon { get; private set; }

        public string DefaultSpawnPrefab { get; private set; }

        public ItemCategory ItemCategory { get; private set; }

        public Dictionary<string, int> ItemsInPackage { get; private set; }

        public float DamagePoints { get; private set; }

        public LockedInt ShopPrice { get; private set; }

        public bool IsStackable { get; private set; }

        public int MaxInSlot { get; private set; }

        public bool IsUsedUnderwater { get; private set; }

        public bool IsSelectable { get; private set; }

        public bool HaveInventory { get; private set; }

        public string StorageTemplateName { get; private set; }

        public int MaxCountOnScene { get; private set; }

        /// <summary>
        /// Matches exact, case-sensitive text. Null, empty, "none" and any unrecognised text all
        /// give ItemCategory.None, so "Usable" with a capital letter maps to None rather than
        /// Usable. A new category needs its own branch here.
        /// </summary>
        public static ItemCategory ItemCategoryFromString(string itemCategoryName)
        {
            if (string.IsNullOrEmpty(itemCategoryName) || itemCategoryName == "none")
            {
                return ItemCategory.None;
            }

            if (itemCategoryName == "equipable")
            {
                return ItemCategory.Equipable;
            }

            if (itemCategoryName == "usable")
            {
                return ItemCategory.Usable;
            }

            if (itemCategoryName == "construction")
            {
                return ItemCategory.Construction;
            }
            
            if (itemCategoryName == "groundplaced")
            {
                return ItemCategory.GroundPlaced;
            }

            return ItemCategory.None;
        }

        
        public static bool IsExistInJson(JSONObject jsonObj)
        {
            return true;
        }
    }
}
