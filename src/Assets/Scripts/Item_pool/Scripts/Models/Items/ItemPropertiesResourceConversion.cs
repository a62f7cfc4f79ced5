/*
 * Reads an optional resource conversion block from an item's JSON into counts of input and output
 * inventory slots.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesResourceConversion
    {
        private const string _jsonName = "resource_conversion_properties";
        private const string _inventoryInputSlots = "inventory_input_slots";
        private const string _inventoryOutputSlots = "inventory_output_slots";

        public ItemPropertiesResourceConversion(JSONObject itemJson)
        {
            Initialized = false;
            // If the block is missing, both counts keep their default of zero and Initialized
            // stays false. If it is present, a missing key also yields zero, so only Initialized
            // tells the two cases apart.
            if (itemJson.HasField(_jsonName))
            {
                JSONObject json = itemJson[_jsonName];
                InventoryInputSlots = json.GetIntField(_inventoryInputSlots, 0);
                InventoryOutputSlots = json.GetIntField(_inventoryOutputSlots, 0);
                Initialized = true;
            }
        }
        public int InventoryInputSlots { get; private set; }
        public int InventoryOutputSlots { get; private set; }
        public bool Initialized { get; private set; }
    }
}
