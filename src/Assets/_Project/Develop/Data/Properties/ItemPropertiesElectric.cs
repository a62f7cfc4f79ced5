/*
 * Reads the optional "electric_item_properties" block into a part type name, a power value, fuel
 * consumption, power consumption and an integer volume. Initialized is true only when the block
 * exists. Otherwise the string stays null and all numbers stay zero, so a zero value alone cannot
 * tell a missing block from a configured zero.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesElectric
    {
        public ItemPropertiesElectric(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("electric_item_properties"))
            {
                JSONObject json = itemJson["electric_item_properties"];
                ElectricPartType = MyJsonHelper.GetStringField(json, "electric_part_type", string.Empty);
                Power = MyJsonHelper.GetFloatField(json, "power", 0);
                FuelConsumption = MyJsonHelper.GetFloatField(json, "fuel_consumption", 0);
                PowerConsumption = MyJsonHelper.GetFloatField(json, "power_consumption", 0);
                Volume = MyJsonHelper.GetIntField(json, "volume", 0);

                Initialized = true;
            }
        }

        public string ElectricPartType { get; private set; }

        public float Power { get; private set; }

        public float FuelConsumption { get; private set; }

        public float PowerConsumption { get; private set; }

        public int Volume { get; private set; }

        public bool Initialized { get; private set; }
    }
}
