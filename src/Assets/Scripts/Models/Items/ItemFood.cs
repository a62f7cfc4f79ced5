/*
 * Describes an edible consumable and builds one from a JSON item entry. GetModel copies display,
 * price, craft and stacking fields, then reads an effects map and copies five known keys into the
 * typed effect fields inherited from ItemConsumable. An optional conversion block becomes a
 * ConversionOfItem. The base constructor runs first and the craft category is then set to Common.
 */
using System.Collections.Generic;

using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemFood : ItemConsumable
    {
        /// <summary>
        /// Full effects map as read from JSON, including keys that have no typed field.
        /// </summary>
        public Dictionary<string, int> Effects;
        /// <summary>
        /// Stays null unless the JSON has a conversion field.
        /// </summary>
        public ConversionOfItem Conversion;

        public ItemFood() : base ()
        {
            CraftCategory = CraftCategory.Common;
        }

        public static ItemFood GetModel (JSONObject jsonObj)
        {
            ItemFood item = new ItemFood ();
            item.Names = MyJsonHelper.GetListStringField (jsonObj, "names");
            item.LocalizedName = MyJsonHelper.GetStringField (jsonObj, "localized_name", string.Empty);
            item.Icon = MyJsonHelper.GetStringField (jsonObj, "icon", string.Empty);
            item.Prefab = MyJsonHelper.GetStringField (jsonObj, "prefab", string.Empty);

            // Overwrites LocalizedType only when non-empty, so a blank value keeps the constructed
            // default.
            string tempStr = MyJsonHelper.GetStringField (jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty (tempStr))
            {
                item.LocalizedType = tempStr;
            }
            item.ShopPrice = new LockedInt ();
            item.ShopPrice.Value = MyJsonHelper.GetIntField (jsonObj, "shop_price", 0);
            item.CraftTime = MyJsonHelper.GetFloatField (jsonObj, "craft_time", 0);
            item.CraftPointsToLearn = MyJsonHelper.GetFloatField (jsonObj, "craft_points_to_learn", 0);

            item.NeedWorkbench = MyJsonHelper.GetBoolField (jsonObj, "need_workbench", false);
            item.IsStackable = MyJsonHelper.GetBoolField (jsonObj, "is_stackable", false);
            item.MaxInSlot = MyJsonHelper.GetIntField (jsonObj, "max_in_slot", 0);

            item.Recipe = MyJsonHelper.GetDictStringInt (jsonObj, "recipe");
            // leave_after_use is read here but not by ItemMedical's parser.
            item.LeaveAfterUse = MyJsonHelper.GetDictStringInt (jsonObj, "leave_after_use");

            item.Effects = MyJsonHelper.GetDictStringInt (jsonObj, "effects");
            // Only health, hunger, thirst, energy and comfort are copied into typed fields; for
            // example {"health":10,"thirst":-3} sets HealthEffect to 10 and ThirstEffect to -3 and
            // leaves the other three as they were, while any other key stays only in Effects.
            if (item.Effects.ContainsKey ("health"))
            {
                item.HealthEffect = item.Effects["health"];
            }
            if (item.Effects.ContainsKey ("hunger"))
            {
                item.HungerEffect = item.Effects["hunger"];
            }
            if (item.Effects.ContainsKey ("thirst"))
            {
                item.ThirstEffect = item.Effects["thirst"];
            }
            if (item.Effects.ContainsKey ("energy"))
            {
                item.EnergyEffect = item.Effects["energy"];
            }
            if (item.Effects.ContainsKey ("comfort"))
            {
                item.ComfortEffect = item.Effects["comfort"];
            }

            // The nested object is read with the same helper lookups as the top level, so
            // converter_type defaults to an empty string.
            if (jsonObj.HasField ("conversion"))
            {
                JSONObject jsonConversion = jsonObj["conversion"];
                item.Conversion = new ConversionOfItem ();

                item.Conversion.ConverterType = MyJsonHelper.GetStringField (jsonConversion, "converter_type", string.Empty);
                item.Conversion.ConvertResult = MyJsonHelper.GetDictStringInt (jsonConversion, "convert_result");
            }

            return item;
        }
    }
}
