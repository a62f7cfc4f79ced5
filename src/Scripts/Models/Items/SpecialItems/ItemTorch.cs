/*
 * Builds a torch item model from JSON, filed under tools and based on ItemHandy. Besides the
 * shared item fields, it reads an attack time, a breakable flag, a self-destroy point value and a
 * condition maximum.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items.SpecialItems
{
  public class ItemTorch : ItemHandy
  {
    public ItemTorch() : base(null)
    {
      CraftCategory = CraftCategory.Tools;
    }

    public float AttackTime;

    public static ItemTorch GetModel(JSONObject jsonObj)
    {
      var retVal = new ItemTorch();

      retVal.Names = MyJsonHelper.GetListStringField(jsonObj, "names");

      retVal.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
      retVal.LocalizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);

      retVal.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
      retVal.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
      retVal.InHandPrefab = MyJsonHelper.GetStringField(jsonObj, "in_hand_prefab", string.Empty);

      retVal.ShopPrice = new Tools.LockedData.LockedInt();
      retVal.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);

      // Attack time is read, but no damage points are.
      retVal.AttackTime = MyJsonHelper.GetFloatField(jsonObj, "attack_time", 0);

      retVal.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0);
      retVal.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0);

      // Breakability comes straight from the is_breakable flag, whereas the tool model calls
      // SetBreakable instead.
      retVal.IsBreakable = MyJsonHelper.GetBoolField(jsonObj, "is_breakable");
      // Потеря состояния без использования
      retVal.SelfdestroyPoints = MyJsonHelper.GetFloatField(jsonObj, "selfdestroy_points", 0);
      retVal.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0);

      retVal.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench");

      retVal.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

      return retVal;
    }
  }
}
