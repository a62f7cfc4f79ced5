/*
 * Describes a shop bundle and builds one from a JSON item entry. GetModel reads display fields,
 * including a description that no other parser here reads, plus the price. It then flags the item
 * as a package and stores the bundled string-to-int map. No craft data is read.
 */
using System.Collections.Generic;

using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemShopPackageOfItems : ItemBase
    {
        public Dictionary<string, int> ItemsInPackage;

        public ItemShopPackageOfItems () : base ()
        {
        }

        public static ItemShopPackageOfItems GetModel (JSONObject jsonObj)
        {
            ItemShopPackageOfItems item = new ItemShopPackageOfItems ();
            item.Names = MyJsonHelper.GetListStringField (jsonObj, "names");
            item.LocalizedName = MyJsonHelper.GetStringField (jsonObj, "localized_name", string.Empty);
            item.Description = MyJsonHelper.GetStringField (jsonObj, "description", string.Empty);
            item.Icon = MyJsonHelper.GetStringField (jsonObj, "icon", string.Empty);

            string tempStr = MyJsonHelper.GetStringField (jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty (tempStr))
            {
                item.LocalizedType = tempStr;
            }
            item.ShopPrice = new LockedInt ();
            item.ShopPrice.Value = MyJsonHelper.GetIntField (jsonObj, "shop_price", 0);

            // Set unconditionally, so every model built here counts as a package.
            item.IsPackage = true;

            // Stored exactly as read from items_in_package.
            item.ItemsInPackage = MyJsonHelper.GetDictStringInt (jsonObj, "items_in_package");

            return item;
        }
    }
}
