/*
 * Reads the optional "blueprint_properties" block of an item JSON. Initialized is true only when
 * that block exists, and Item then holds its "item" text; otherwise Item stays null.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesBlueprint
    {
        public ItemPropertiesBlueprint(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("blueprint_properties"))
            {
                JSONObject json = itemJson["blueprint_properties"];
                Item = MyJsonHelper.GetStringField(json, "item", string.Empty);
                Initialized = true;
            }
        }

        public string Item { get; private set; }
        public bool Initialized { get; private set; }
    }
}
