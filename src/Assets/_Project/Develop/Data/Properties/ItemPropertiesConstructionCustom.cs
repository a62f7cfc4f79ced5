/*
 * Reads the optional "construction_custom_properties" block. When the block is present, the public
 * field ConstructionTypeName gets its "construction_type_custom" text and Initialized becomes
 * true; otherwise the field stays null and Initialized stays false.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesConstructionCustom
    {
        public string ConstructionTypeName;

        public ItemPropertiesConstructionCustom(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("construction_custom_properties"))
            {
                JSONObject json = itemJson["construction_custom_properties"];
                ConstructionTypeName = MyJsonHelper.GetStringField(json, "construction_type_custom", string.Empty);
                Initialized = true;
            }
        }

        public bool Initialized { get; private set; }
    }
}
