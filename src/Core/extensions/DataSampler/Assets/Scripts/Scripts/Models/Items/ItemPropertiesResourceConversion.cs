/*
 * Reads the input and output slot counts from an item's optional "resource_conversion_properties"
 * block, each falling back to 0. Initialized is true only when the block exists.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemPropertiesResourceConversion
    {
        public ItemPropertiesResourceConversion(JSONObject itemJson)
        {
            Initialized = false;
            if (!itemJson.HasField("resource_conversion_properties"))
                return;

            var rcJsonInfo = itemJson["resource_conversion_properties"];

                InventoryInputSlots = rcJsonInfo.GetIntField("inventory_input_slots", 0);
                InventoryOutputSlots = rcJsonInfo.GetIntField("inventory_output_slots", 0);

            Initialized = true;
        }

        public int InventoryInputSlots { get; private set; }
        public int InventoryOutputSlots { get; private set; }

        public bool Initialized { get; private set; }
    }
}
