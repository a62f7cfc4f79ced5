/*
 * Reads the top-level "base_plant" text of an item JSON. There is no nested block and no
 * Initialized flag.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesFarm
    {
        public ItemPropertiesFarm(JSONObject itemJson)
        {
            BasePlant = MyJsonHelper.GetStringField(itemJson, "base_plant", string.Empty);
        }

        public string BasePlant { get; private set; }
    }
}
