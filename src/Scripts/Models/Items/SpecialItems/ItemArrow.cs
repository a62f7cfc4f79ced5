/*
 * Builds an arrow item model from JSON, filed under weapons. The class derives from ItemBase
 * rather than ItemHandy, so it declares its own Prefab and InHandPrefab fields. Unlike the bow and
 * torch models, it reads stacking data. GetModel does not read AttackTime, Ammo, PrepareSound,
 * ShotSound or ShootRange, so these stay null or 0.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items.SpecialItems
{
  public class ItemArrow : ItemBase
  {
    public ItemArrow() : base(null)
    {
      CraftCategory = CraftCategory.Weapons;
    }

    public string Prefab;
    public string InHandPrefab;

    public float AttackTime;

    public string Ammo;
    public string PrepareSound;
    public string ShotSound;
    public float ShootRange;

    public static ItemArrow GetModel(JSONObject jsonObj)
    {
      var retVal = new ItemArrow();

      retVal.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
      retVal.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
      retVal.LocalizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);

      retVal.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
      retVal.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
      retVal.InHandPrefab = MyJsonHelper.GetStringField(jsonObj, "in_hand_prefab", string.Empty);

      retVal.ShopPrice = new Tools.LockedData.LockedInt();
      retVal.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);

      retVal.DamagePoints = MyJsonHelper.GetIntField(jsonObj, "damage_points", 0);
      
      retVal.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0);
      retVal.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0);

      retVal.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench");

      // Stacking comes from is_stackable and max_in_slot, with 0 passed as the slot default.
      retVal.IsStackable = MyJsonHelper.GetBoolField(jsonObj, "is_stackable");
      retVal.MaxInSlot = MyJsonHelper.GetIntField(jsonObj, "max_in_slot", 0);

      retVal.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

      return retVal;
    }
  }
}
