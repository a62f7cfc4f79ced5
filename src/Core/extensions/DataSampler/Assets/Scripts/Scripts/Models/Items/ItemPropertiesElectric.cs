/*
 * Reads the optional "electric_item_properties" block of an item's JSON into read-only values. If
 * the block is missing, the constructor returns at once, so Initialized stays false and every
 * value keeps its default. The three numeric readings and the volume fall back to 0 when absent.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemPropertiesElectric
    {
        public ItemPropertiesElectric(JSONObject itemJson)
        {
            Initialized = false;

            if (!itemJson.HasField("electric_item_properties"))
                return;

            var electricInfo = itemJson["electric_item_properties"];

            ElectricPartType = electricInfo.GetStringField("electric_part_type");
            Power = electricInfo.GetFloatField("power", 0);
            FuelConsumption = electricInfo.GetFloatField("fuel_consumption", 0);
            PowerConsumption = electricInfo.GetFloatField("power_consumption", 0);
            Volume = electricInfo.GetIntField("volume", 0);

            // Initialized is set last, so it becomes true only after every read above has
            // finished.
            Initialized = true;
        }

        public string ElectricPartType { get; private set; }
        public float Power { get; private set; }
        public float FuelConsumption { get; private set; }
        public float PowerConsumption { get; private set; }
        public int Volume { get; private set; }

        public bool Initialized { get; private set; }
    }
}
