/*
 * Builds a rocket item model from JSON on top of ItemExplosive, filed under weapons. GetModel
 * reads the explosion radius and force, stacking, price, damage, crafting data and an explosion
 * sound name, but no in-hand prefab. Unlike the other special items, the constructor calls its
 * base class without arguments.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items.SpecialItems
{
  public class ItemRocket : ItemExplosive
  {
    public ItemRocket()
    {
      CraftCategory = CraftCategory.Weapons;
    }

    public static ItemRocket GetModel(JSONObject jsonObj)
    {
      var retVal = new ItemRocket();
      retVal.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
      retVal.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
      retVal.LocalizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
      retVal.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
      retVal.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);

      retVal.MaxRadius = MyJsonHelper.GetFloatField(jsonObj, "max_radius", 0);
      // The JSON key is max_force, stored in MaxExplosiveForce; both the radius and the force pass
      // 0 as the default.
      retVal.MaxExplosiveForce = MyJsonHelper.GetFloatField(jsonObj, "max_force", 0);

      retVal.IsStackable = MyJsonHelper.GetBoolField(jsonObj, "is_stackable");
      retVal.MaxInSlot = MyJsonHelper.GetIntField(jsonObj, "max_in_slot", 0);

      retVal.ShopPrice = new Tools.LockedData.LockedInt();
      retVal.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);

      retVal.DamagePoints = MyJsonHelper.GetIntField(jsonObj, "damage_points", 0);

      retVal.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0);
      retVal.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0);
      retVal.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0);

      retVal.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench");

      retVal.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

      // The sound is kept as a name string, with an empty default.
      retVal.ExplosionSound = MyJsonHelper.GetStringField(jsonObj, "explosion_sound", string.Empty);

      return retVal;
    }
  }
}
