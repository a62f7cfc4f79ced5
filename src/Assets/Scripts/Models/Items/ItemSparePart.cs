/*
 * Describes a spare part and builds one from a JSON item entry. The constructor sets the Common
 * craft category. GetModel copies display, price, craft and condition fields and ends by marking
 * the part breakable. Each lookup is passed an empty string, 0 or false as its default.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemSparePart : ItemBase
    {
        public string Prefab;
        public string TemplatePrefab;

        public ItemSparePart () : base ()
        {
            CraftCategory = CraftCategory.Common;
        }

        public static ItemSparePart GetModel (JSONObject jsonObj)
        {
            ItemSparePart item = new ItemSparePart ();
            item.Names = MyJsonHelper.GetListStringField (jsonObj, "names");
            item.LocalizedName = MyJsonHelper.GetStringField (jsonObj, "localized_name", string.Empty);
            item.Icon = MyJsonHelper.GetStringField (jsonObj, "icon", string.Empty);
            item.ShopPrice = new LockedInt ();
            item.ShopPrice.Value = MyJsonHelper.GetIntField (jsonObj, "shop_price", 0);

            // LocalizedType is replaced only by a non-empty localized_type.
            string tempStr = MyJsonHelper.GetStringField (jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty (tempStr))
            {
                item.LocalizedType = tempStr;
            }
            item.CraftTime = MyJsonHelper.GetFloatField (jsonObj, "craft_time", 0);
            item.CraftPointsToLearn = MyJsonHelper.GetFloatField (jsonObj, "craft_points_to_learn", 0);
            item.MaxConditionPoints = MyJsonHelper.GetFloatField (jsonObj, "max_condition_points", 0);

            item.NeedWorkbench = MyJsonHelper.GetBoolField (jsonObj, "need_workbench", false);
            item.Recipe = MyJsonHelper.GetDictStringInt (jsonObj, "recipe");

            // Assigned last, so spare parts are breakable whatever the JSON says; ItemKeycard sets
            // the opposite.
            item.IsBreakable = true;

            return item;
        }
    }
}
