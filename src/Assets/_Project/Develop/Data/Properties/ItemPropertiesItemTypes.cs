/*
 * Reads two top-level type tags of an item JSON, "special_item_type" and "spare_part_item_type",
 * and maps each text to its enum through public static converters that other code can also call.
 * There is no nested block and no Initialized flag. Each key is read with an empty-string
 * fallback, which the converters map to the None members.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesItemTypes
    {
        public ItemPropertiesItemTypes(JSONObject itemJson)
        {
            string specialItemTypeName = MyJsonHelper.GetStringField(itemJson, "special_item_type", string.Empty);
            SpecialItem = SpecialItemTypeFromString(specialItemTypeName);
            string sparePartItemTypeName =
                MyJsonHelper.GetStringField(itemJson, "spare_part_item_type", string.Empty);
            SparePartItem = SparePartItemTypeFromString(sparePartItemTypeName);
        }

        public SpecialItemType SpecialItem { get; private set; }

        public SparePartItemType SparePartItem { get; private set; }

        /// <summary>
        /// Compares exact, case-sensitive text. Null, empty, "none" and any unrecognised text give
        /// SpecialItemType.None, so "Torch" maps to None while "torch" maps to Torch.
        /// </summary>
        public static SpecialItemType SpecialItemTypeFromString(string itemName)
        {
            if (string.IsNullOrEmpty(itemName) || itemName == "none")
            {
                return SpecialItemType.None;
            }

            if (itemName == "arrow")
            {
                return SpecialItemType.Arrow;
            }

            if (itemName == "bow")
            {
                return SpecialItemType.Bow;
            }

            if (itemName == "torch")
            {
                return SpecialItemType.Torch;
            }

            if (itemName == "workbench")
            {
                return SpecialItemType.Workbench;
            }

            if (itemName == "fishing_rod")
            {
                return SpecialItemType.FishingRod;
            }

            if (itemName == "seeds")
            {
                return SpecialItemType.Seeds;
            }

            if (itemName == "garden_bed")
            {
                return SpecialItemType.GardenBed;
            }

            if (itemName == "spare_part")
            {
                return SpecialItemType.SparePart;
            }

            if (itemName == "paint")
            {
                return SpecialItemType.Paint;
            }

            return SpecialItemType.None;
        }

        /// <summary>
        /// Only "car_wheel" maps to a real member. Everything else, including null, empty and
        /// "none", gives SparePartItemType.None, and a new spare part kind needs both an enum
        /// member and a branch here.
        /// </summary>
        public static SparePartItemType SparePartItemTypeFromString(string itemTypeName)
        {
            if (string.IsNullOrEmpty(itemTypeName) || itemTypeName == "none")
            {
                return SparePartItemType.None;
            }

            if (itemTypeName == "car_wheel")
            {
                return SparePartItemType.CarWheel;
            }

            return SparePartItemType.None;
        }
    }
}
