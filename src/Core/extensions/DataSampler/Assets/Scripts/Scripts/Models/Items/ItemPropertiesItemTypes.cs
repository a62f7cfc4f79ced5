/*
 * Reads an item's top-level "special_item_type" and "spare_part_item_type" texts and turns them
 * into enum values. It does this through two public static mappers that other code can call
 * directly.
 */
using Assets.Scripts.Models.Items;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemPropertiesItemTypes
    {
        public ItemPropertiesItemTypes(JSONObject itemJson)
        {
            var isSpecialItemString = itemJson.GetStringField("special_item_type");
            SpecialItem = SpecialItemTypeFromString(isSpecialItemString);

            var isSparePartTypeString = itemJson.GetStringField("spare_part_item_type");
            SparePartItem = SparePartItemTypeFromString(isSparePartTypeString);
        }

        public SpecialItemType SpecialItem { get; private set; }
        public SparePartItemType SparePartItem { get; private set; }

        /// <summary>
        /// Compares against exact lowercase names. Null, empty, "none" and any unlisted or
        /// differently cased text such as "Bow" all give None.
        /// </summary>
        public static SpecialItemType SpecialItemTypeFromString(string itemName)
        {
            if (string.IsNullOrEmpty(itemName) || itemName == "none")
                return SpecialItemType.None;
            else if (itemName == "arrow")
                return SpecialItemType.Arrow;
            else if (itemName == "bow")
                return SpecialItemType.Bow;
            else if (itemName == "torch")
                return SpecialItemType.Torch;
			else if (itemName == "workbench")
				return SpecialItemType.Workbench;
			else if (itemName == "fishing_rod")
        		return SpecialItemType.FishingRod;
			else if (itemName == "seeds")
                return SpecialItemType.Seeds;
            else if (itemName == "garden_bed")
                return SpecialItemType.GardenBed;
            else if (itemName == "spare_part")
                return SpecialItemType.SparePart;
            else if (itemName == "paint")
                return SpecialItemType.Paint;
            // Any name not matched above ends up here.
            return SpecialItemType.None;
        }

        /// <summary>
        /// Only "car_wheel" maps to a value other than None; every other input, null included,
        /// gives None.
        /// </summary>
        public static SparePartItemType SparePartItemTypeFromString(string itemTypeName)
        {
            if (string.IsNullOrEmpty(itemTypeName) || itemTypeName == "none")
                return SparePartItemType.None;
            else if (itemTypeName == "car_wheel")
                return SparePartItemType.CarWheel;
            return SparePartItemType.None;
        }
    }
}
