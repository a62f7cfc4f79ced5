/*
 * Builds a bow item model from JSON, filed under weapons and based on ItemHandy. Besides the
 * shared item fields, GetModel reads an ammo name, prepare and shot sound names, a shooting range
 * and a condition maximum. It reads no damage points and no stacking data.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items.SpecialItems
{
  public class ItemBow : ItemHandy
  {
    public ItemBow() : base(null)
    {
      CraftCategory = CraftCategory.Weapons;
    }

    public float AttackTime;

    /// <summary>
    /// Holds the raw ammo string from the JSON; nothing here resolves it to an item.
    /// </summary>
    public string Ammo;
    public string PrepareSound;
    public string ShotSound;
    public float ShootRange;

    public static ItemBow GetModel(JSONObject jsonObj)
    {
      var retVal = new ItemBow();

      retVal.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
      retVal.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
      retVal.LocalizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);

      retVal.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
      retVal.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
      retVal.InHandPrefab = MyJsonHelper.GetStringField(jsonObj, "in_hand_prefab", string.Empty);

      retVal.ShopPrice = new Tools.LockedData.LockedInt();
      retVal.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);

      retVal.AttackTime = MyJsonHelper.GetFloatField(jsonObj, "attack_time", 0);

      retVal.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0);
      retVal.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0);

      retVal.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0);

      retVal.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench");

      retVal.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

      retVal.Ammo = MyJsonHelper.GetStringField(jsonObj, "ammo", string.Empty);
      retVal.PrepareSound = MyJsonHelper.GetStringField(jsonObj, "prepare_sound", string.Empty);
      retVal.ShotSound = MyJsonHelper.GetStringField(jsonObj, "shot_sound", string.Empty);

      // 0 is passed as the default range.
      retVal.ShootRange = MyJsonHelper.GetFloatField(jsonObj, "shoot_range", 0);
      
      return retVal;
    }
  }
}
