/*
 * Reads the durability and wear settings of an item, passing a fallback for each key. Unlike the
 * other property readers, it has no Initialized flag and fills every value on each construction.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesCondition
    {
        public ItemPropertiesCondition(JSONObject itemJson)
        {
            // When the nested "condition_properties" block exists, its keys are read. Otherwise
            // the same keys are looked up directly on the top-level item object.
            if(itemJson.HasField("condition_properties"))
            {
                itemJson = itemJson["condition_properties"];
            }
            
            IsBreakable = MyJsonHelper.GetBoolField(itemJson, "is_breakable", false);
            IsRepairable = MyJsonHelper.GetBoolField(itemJson, "is_repairable", true);
            MaxConditionPoints = MyJsonHelper.GetFloatField(itemJson, "max_condition_points", 0);
            WearoutPerHour = MyJsonHelper.GetFloatField(itemJson, "wearout_per_hour", 0);
            WearoutResultItemName = MyJsonHelper.GetStringField(itemJson, "wearout_result_item_name", string.Empty);
            EnergyPoints = MyJsonHelper.GetFloatField(itemJson, "energy_points", 0);
            SelfdestroyPoints = MyJsonHelper.GetFloatField(itemJson, "selfdestroy_points", 0);
        }


        public bool IsBreakable { get; private set; }

        public bool IsRepairable { get; private set; }

        public float MaxConditionPoints { get; private set; }

        public float SelfdestroyPoints { get; private set; }

        public float WearoutPerHour { get; private set; }

        public string WearoutResultItemName { get; private set; }

        public float EnergyPoints { get; private set; }

        /// <summary>
        /// This is worked out from WearoutPerHour on every read. For example, 36 per hour gives 36
        /// / 360000 = 0.0001.
        /// </summary>
        public float WearoutPerSecond
        {
            get { return WearoutPerHour / 360000; }
        }
    }
}
