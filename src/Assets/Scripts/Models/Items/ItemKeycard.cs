/*
 * Describes a keycard and builds one from a JSON item entry. The constructor sets the Common craft
 * category. GetModel copies display, price, craft and condition fields and ends by marking the
 * card unbreakable. Each lookup is passed an empty string, 0 or false as its default.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemKeycard : ItemBase
    {
        public string Prefab;
        public string TemplatePrefab;

        public ItemKeycard() : base()
        {
            CraftCategory = CraftCategory.Common;
        }

        public static ItemKeycard GetModel (JSONObject jsonObj)
        {
            ItemKeycard item = new ItemKeycard ();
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

            // Set after every JSON field is read, so keycards are unbreakable no matter what the
            // entry contains.
            item.IsBreakable = false;

            return item;
        }
    }
}
