/*
 * Copies the top-level "base_plant" string of an item's JSON; unlike its sibling classes it has no
 * presence check and no Initialized flag.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemPropertiesFarm
    {
        public ItemPropertiesFarm(JSONObject itemJson)
        {
            BasePlant = itemJson.GetStringField("base_plant");
        }

        public string BasePlant { get; private set; }
    }
}
