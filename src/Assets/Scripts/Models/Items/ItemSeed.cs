/*
 * Describes a plantable seed and builds one from a JSON item entry. The constructor sets the Seeds
 * item category. GetModel reads display fields, the base plant name, price and stacking only; no
 * craft data is read.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemSeed : ItemBase
    {
        public string BasePlant;

        public ItemSeed() : base()
        {
            ItemCategory = ItemCategory.Seeds;
        }

        public static ItemSeed GetModel (JSONObject jsonObj)
        {
            ItemSeed item = new ItemSeed ();
            item.Names = MyJsonHelper.GetListStringField (jsonObj, "names");
            item.LocalizedName = MyJsonHelper.GetStringField (jsonObj, "localized_name", string.Empty);
            item.Icon = MyJsonHelper.GetStringField (jsonObj, "icon", string.Empty);

            // base_plant is stored as a plain string and defaults to an empty string.
            item.BasePlant = MyJsonHelper.GetStringField (jsonObj, "base_plant", string.Empty);

            string tempStr = MyJsonHelper.GetStringField (jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty (tempStr))
            {
                item.LocalizedType = tempStr;
            }
            item.ShopPrice = new LockedInt ();
            item.ShopPrice.Value = MyJsonHelper.GetIntField (jsonObj, "shop_price", 0);

            // MaxInSlot defaults to 0 whether or not the seed is stackable.
            item.IsStackable = MyJsonHelper.GetBoolField (jsonObj, "is_stackable", false);
            item.MaxInSlot = MyJsonHelper.GetIntField (jsonObj, "max_in_slot", 0);

            return item;
        }
    }
}
