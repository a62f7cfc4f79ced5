/*
 * Builds a workbench item model from JSON, filed under the common craft category. It derives from
 * ItemBase and declares its own Prefab, a TemplatePrefab and inventory settings. GetModel reads
 * these together with the price, crafting data, condition maximum and recipe.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items.SpecialItems
{
  public class ItemWorkbench : ItemBase
  {
    public ItemWorkbench() : base(null)
    {
      CraftCategory = CraftCategory.Common;
    }

    public string Prefab;
    public string TemplatePrefab;

    public bool HaveInventory;
    public int InventorySlots;

    public static ItemWorkbench GetModel(JSONObject jsonObj)
    {
      var retVal = new ItemWorkbench();

      retVal.Names = MyJsonHelper.GetListStringField(jsonObj, "names");

      retVal.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
      retVal.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
      retVal.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
      // The template prefab name is read from its own key, next to the main prefab name.
      retVal.TemplatePrefab = MyJsonHelper.GetStringField(jsonObj, "template_prefab", string.Empty);
      
      retVal.ShopPrice = new Tools.LockedData.LockedInt();
      retVal.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);

      retVal.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0);
      retVal.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0);
      retVal.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0);
      retVal.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench");
      retVal.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

      // The flag and the slot count are read separately, so a slot count can be set while
      // have_inventory is false. 0 is passed as the slot default.
      retVal.HaveInventory = MyJsonHelper.GetBoolField(jsonObj, "have_inventory");
      retVal.InventorySlots = MyJsonHelper.GetIntField(jsonObj, "inventory_slots", 0);

      return retVal;
    }
  }
}
