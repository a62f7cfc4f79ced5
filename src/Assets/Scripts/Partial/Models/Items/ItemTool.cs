/*
 * Builds a tool item model from one JSON entry of the item data. GetModel fills the fields of a
 * fresh ItemTool, which the constructor files under the tools craft category, and then hands the
 * same JSON to SetBreakable. Text fields are read with an empty-string default and numbers with 0.
 * The exceptions are the two mining factors, which pass 1, and the description, which falls back
 * to a fixed localization key.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
  public class ItemTool : ItemHandy
  {
    public ItemTool() : base(null)
    {
      CraftCategory = CraftCategory.Tools;
    }

    public float AttackTime;

    // Это кирка или топор
    public bool IsMining;

    // Фактор успешной добычи камня
    public float StoneMiningFactor;

    // Фактор успешной добычи дерева
    public float WoodMiningFactor;

    public string AttackAirSound;
    public string AttackWoodSound;
    public string AttackStoneSound;
    public string AttackBodySound;

    public static ItemTool GetModel(JSONObject jsonObj)
    {
      var retVal = new ItemTool();

      retVal.Names = MyJsonHelper.GetListStringField(jsonObj, "names");

      var localized_type = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
      // An empty or absent localized_type leaves LocalizedType as the base constructor set it,
      // instead of overwriting it with an empty string.
      if (!string.IsNullOrEmpty(localized_type))
      {
        retVal.LocalizedType = localized_type;
      }

      var description = MyJsonHelper.GetStringField(jsonObj, "description", string.Empty);
      // Tools without their own description share the generic mining-instrument key.
      if (string.IsNullOrEmpty(description))
      {
        retVal.Description = "item_type-mining_instrument_descr";
      }
      else
      {
        retVal.Description = description;
      }

      retVal.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
      retVal.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
      retVal.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
      retVal.InHandPrefab = MyJsonHelper.GetStringField(jsonObj, "in_hand_prefab", string.Empty);

      retVal.AttackAirSound = MyJsonHelper.GetStringField(jsonObj, "attack_air_sound", string.Empty);
      retVal.AttackWoodSound = MyJsonHelper.GetStringField(jsonObj, "attack_wood_sound", string.Empty);
      retVal.AttackStoneSound = MyJsonHelper.GetStringField(jsonObj, "attack_stone_sound", string.Empty);
      retVal.AttackBodySound = MyJsonHelper.GetStringField(jsonObj, "attack_body_sound", string.Empty);

      // Each model gets its own LockedInt for the price, which is then filled from shop_price.
      retVal.ShopPrice = new Tools.LockedData.LockedInt();
      retVal.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);

      retVal.SelfdestroyPoints = MyJsonHelper.GetFloatField(jsonObj, "selfdestroy_points", 0);
      retVal.DamagePoints = MyJsonHelper.GetIntField(jsonObj, "damage_points", 0);
      retVal.AttackTime = MyJsonHelper.GetFloatField(jsonObj, "attack_time", 0);

      retVal.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0);
      retVal.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0);

      retVal.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0);

      retVal.IsMining = MyJsonHelper.GetBoolField(jsonObj, "is_mining");
      retVal.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench");

      // Both factors pass 1 as the default, unlike the other numeric fields, which pass 0.
      retVal.StoneMiningFactor = MyJsonHelper.GetFloatField(jsonObj, "stone_mining_factor", 1);
      retVal.WoodMiningFactor = MyJsonHelper.GetFloatField(jsonObj, "wood_minig_factor", 1);

      retVal.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

      // Runs after every other field is set, on the same JSON object.
      retVal.SetBreakable(jsonObj);

      return retVal;
    }
  }
}
