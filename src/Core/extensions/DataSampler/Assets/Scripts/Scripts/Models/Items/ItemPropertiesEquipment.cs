/*
 * Reads only "damage_resistance" from an item's optional "equipment_properties" block, falling
 * back to 0. Initialized stays false when the block is missing, and DamageResistance then keeps
 * its default.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemPropertiesEquipment
    {
        public ItemPropertiesEquipment(JSONObject itemJson)
        {
            Initialized = false;

            if (!itemJson.HasField("equipment_properties"))
                return;

            var equipInfo = itemJson["equipment_properties"];

            DamageResistance = equipInfo.GetFloatField("damage_resistance", 0);

            Initialized = true;
        }

        public float DamageResistance { get; private set; }
        public bool Initialized { get; private set; }
    }
}
