/*
 * Describes placeable furniture and builds one from a JSON item entry. The constructor sets the
 * Decor craft category, which GetModel may switch based on the first name. GetModel copies
 * display, price, craft, condition and inventory fields. If an electric_item block is present, its
 * type string chooses which power numbers are read. Selectability and the template prefab field
 * come from ItemGroundPlaced.
 */
using System.Collections.Generic;

using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemFurniture : ItemGroundPlaced
    {
        public bool HaveInventory;
        public int InventorySlots;

        public ItemFurniture() : base()
        {
            CraftCategory = CraftCategory.Decor;
        }
       
        public static ItemFurniture GetModel (JSONObject jsonObj)
        {
            ItemFurniture item = new ItemFurniture ();
            item.Names = MyJsonHelper.GetListStringField (jsonObj, "names");
            // Names must already be filled and hold at least one entry. The match is a substring
            // test on the first name only, so "lamp_exterior_2_red" moves to Construction, while
            // the same text in a second name does not.
            if (item.Names[0].Contains("lamp_exterior_2"))
            {
                item.CraftCategory = CraftCategory.Construction;
            }

            item.LocalizedName = MyJsonHelper.GetStringField (jsonObj, "localized_name", string.Empty);
            item.Icon = MyJsonHelper.GetStringField (jsonObj, "icon", string.Empty);
            item.Prefab = MyJsonHelper.GetStringField (jsonObj, "prefab", string.Empty);
            item.TemplatePrefab = MyJsonHelper.GetStringField (jsonObj, "template_prefab", string.Empty);

            // A blank localized_type keeps the constructed LocalizedType.
            string tempStr = MyJsonHelper.GetStringField (jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty (tempStr))
            {
                item.LocalizedType = tempStr;
            }
            item.ShopPrice = new LockedInt ();
            item.ShopPrice.Value = MyJsonHelper.GetIntField (jsonObj, "shop_price", 0);
            item.CraftTime = MyJsonHelper.GetFloatField (jsonObj, "craft_time", 0);
            item.CraftPointsToLearn = MyJsonHelper.GetFloatField (jsonObj, "craft_points_to_learn", 0);
            item.MaxConditionPoints = MyJsonHelper.GetFloatField (jsonObj, "max_condition_points", 0);

            item.NeedWorkbench = MyJsonHelper.GetBoolField (jsonObj, "need_workbench", false);
            item.Recipe = MyJsonHelper.GetDictStringInt (jsonObj, "recipe");

            // have_inventory and inventory_slots are read independently; neither value is checked
            // against the other.
            item.HaveInventory = MyJsonHelper.GetBoolField (jsonObj, "have_inventory", false);
            item.InventorySlots = MyJsonHelper.GetIntField (jsonObj, "inventory_slots", 0);

            // The electric block is a dictionary of JSONObject values. A missing type key, or a
            // missing number key for the chosen type, throws KeyNotFoundException from the
            // dictionary indexer.
            if (jsonObj.HasField ("electric_item"))
            {
                /* Parsing electric furnitures */
                Dictionary<string, JSONObject> jsonObj2 = MyJsonHelper.GetDictStringObject (jsonObj, "electric_item");
                item.ElectricPartType = jsonObj2["type"].str; /* generator / consumer / switchable_consumer */

                // generator reads power and fuel_consumption. consumer and switchable_consumer
                // both read only power_consumption. Any other type string sets ElectricPartType
                // but reads no numbers.
                if (item.ElectricPartType == "generator")
                {
                    item.Power = jsonObj2["power"].n;
                    item.FuelConsumption = jsonObj2["fuel_consumption"].n;
                } else if (item.ElectricPartType == "consumer")
                {
                    item.PowerConsumption = jsonObj2["power_consumption"].n;
                } else if (item.ElectricPartType == "switchable_consumer")
                {
                    item.PowerConsumption = jsonObj2["power_consumption"].n;
                }
            }

            return item;
        }
    }
}
