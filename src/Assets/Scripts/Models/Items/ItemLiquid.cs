/*
 * Describes a liquid item and builds one from a JSON item entry. The constructor adds nothing to
 * ItemBase and sets no category. GetModel copies display, price, craft and condition fields,
 * passing an empty string, 0 or false as each lookup's default.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemLiquid : ItemBase
    {
        public ItemLiquid () : base ()
        {
        }

        /// <summary>
        /// Reads no liquid-specific fields; the liquid type is carried by ItemFluidCan instead.
        /// </summary>
        public static ItemLiquid GetModel (JSONObject jsonObj)
        {
            ItemLiquid item = new ItemLiquid ();
            item.Names = MyJsonHelper.GetListStringField (jsonObj, "names");
            item.LocalizedName = MyJsonHelper.GetStringField (jsonObj, "localized_name", string.Empty);
            item.Icon = MyJsonHelper.GetStringField (jsonObj, "icon", string.Empty);

            // An empty localized_type keeps whatever LocalizedType ItemBase's constructor left.
            string tempStr = MyJsonHelper.GetStringField (jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty (tempStr))
            {
                item.LocalizedType = tempStr;
            }
            item.ShopPrice = new LockedInt ();
            item.ShopPrice.Value = MyJsonHelper.GetIntField (jsonObj, "shop_price", 0);
            item.CraftTime = MyJsonHelper.GetFloatField (jsonObj, "craft_time", 0);
            item.CraftPointsToLearn = MyJsonHelper.GetFloatField (jsonObj, "craft_points_to_learn", 0);
            item.MaxConditionPoints = MyJsonHelper.GetFloatField (jsonObj, "max_condition_points", 0);

            item.NeedWorkbench = MyJsonHelper.GetBoolField (jsonObj, "need_workbench", false);
            item.Recipe = MyJsonHelper.GetDictStringInt (jsonObj, "recipe");

            return item;
        }
    }
}
