/*
 * Reads a vehicle template from JSON. It holds display names, the vehicle and map prefab names,
 * and the name of its default init data. The vehicle type is kept twice: as the raw string and as
 * a parsed VehicleType.
 */
using Tools.WorkWithFiles;

namespace Models.Transport
{
    public class VehicleTemplate : TemplateBase
    {
        public string Name;
        public string LocalizedName;
        public VehicleType VehicleType;
        public string Type;
        public string PrefabName;
        public string MapPrefabName;
        public string DefaultInitDataName;

        public VehicleTemplate(JSONObject jsonData)
        {
            Name = MyJsonHelper.GetStringField(jsonData, "name", string.Empty);
            LocalizedName = MyJsonHelper.GetStringField(jsonData, "localized_name", string.Empty);
            string vehicleType = MyJsonHelper.GetStringField(jsonData, "vehicle_type", string.Empty);
            // The raw string is also kept in Type, so values that map to Unknown can still be read
            // in their original form.
            VehicleType = GetVehicleType(vehicleType);
            Type = vehicleType;
            PrefabName = MyJsonHelper.GetStringField(jsonData, "prefab", string.Empty);
            MapPrefabName = MyJsonHelper.GetStringField(jsonData, "map_prefab", string.Empty);
            DefaultInitDataName = MyJsonHelper.GetStringField(jsonData, "default_init_data", string.Empty);
        }

        /// <summary>
        /// The comparison is exact and case-sensitive: "car" gives Car, "boat" gives Boat, and
        /// anything else, for example "Car", gives Unknown.
        /// </summary>
        private static VehicleType GetVehicleType(string vehicleType)
        {
            if (vehicleType == "car")
            {
                return Transport.VehicleType.Car;
            }
            else if (vehicleType == "boat")
            {
                return Transport.VehicleType.Boat;
            }
            else
            {
                return Transport.VehicleType.Unknown;
            }
        }
    }
}
