/*
 * Reads the optional "equipment_properties" block. When the block is present, DamageResistance
 * takes its "damage_resistance" value with a fallback of 0 and Initialized becomes true; otherwise
 * both keep their defaults.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesEquipment
    {
        public ItemPropertiesEquipment(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("equipment_properties"))
            {
                JSONObject json = itemJson["equipment_properties"];
                DamageResistance = MyJsonHelper.GetFloatField(json, "damage_resistance", 0);
                Initialized = true;
            }
        }

        public float DamageResistance { get; private set; }

        public bool Initialized { get; private set; }
    }
}
