/*
 * Reads the optional "consume_effects_properties" block into integer changes to health, hunger,
 * thirst, energy and comfort, plus a map of item names to counts taken from "leave_after_use".
 * Initialized is true only when the block exists. Otherwise every effect is zero and LeaveAfterUse
 * is null, so callers should check Initialized before applying the effects.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesConsumable
    {
        public ItemPropertiesConsumable(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("consume_effects_properties"))
            {
                JSONObject json = itemJson["consume_effects_properties"];

                // Each effect key falls back to 0, so an item can list only the stats it changes.
                HealthEffect = MyJsonHelper.GetIntField(json, "health", 0);
                HungerEffect = MyJsonHelper.GetIntField(json, "hunger", 0);
                ThirstEffect = MyJsonHelper.GetIntField(json, "thirst", 0);
                EnergyEffect = MyJsonHelper.GetIntField(json, "energy", 0);
                ComfortEffect = MyJsonHelper.GetIntField(json, "comfort", 0);
                LeaveAfterUse = MyJsonHelper.GetDictStringInt(json, "leave_after_use");

                Initialized = true;
            }
        }

        public int HungerEffect { get; private set; }

        public int ThirstEffect { get; private set; }

        public int HealthEffect { get; private set; }
        
        public int EnergyEffect { get; private set; }
        
        public int ComfortEffect { get; private set; }

        public Dictionary<string, int> LeaveAfterUse { get; private set; }

        public bool Initialized { get; private set; }
    }
}
