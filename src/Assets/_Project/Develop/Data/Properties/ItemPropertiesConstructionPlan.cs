/*
 * Reads the optional "construction_plan_properties" block. When the block is present, BaseBuilding
 * takes its "base_building" text and Initialized becomes true; otherwise BaseBuilding stays null
 * and Initialized stays false.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesConstructionPlan
    {
        public ItemPropertiesConstructionPlan(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("construction_plan_properties"))
            {
                JSONObject json = itemJson["construction_plan_properties"];
                BaseBuilding = MyJsonHelper.GetStringField(json, "base_building", string.Empty);
                Initialized = true;
            }
        }

        public string BaseBuilding { get; private set; }

        public bool Initialized { get; private set; }
    }
}
