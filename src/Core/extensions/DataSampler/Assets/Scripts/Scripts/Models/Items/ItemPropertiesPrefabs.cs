/*
 * Reads the three prefab names from an item's optional "prefabs_properties" block. Initialized
 * stays false and all names stay null when the block is missing.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemPropertiesPrefabs
    {
        public ItemPropertiesPrefabs(JSONObject itemJson)
        {
            Initialized = false;

            if (!itemJson.HasField("prefabs_properties"))
                return;

            var prefabsInfo = itemJson["prefabs_properties"];
            // Each name falls back to an empty string, so an existing block never leaves a name
            // null.
            Prefab = prefabsInfo.GetStringField("prefab", string.Empty);
            InHandPrefab = prefabsInfo.GetStringField("in_hand_prefab", string.Empty);
            TemplatePrefab = prefabsInfo.GetStringField("template_prefab", string.Empty);

            Initialized = true;
        }


        public string Prefab { get; private set; }
        public string InHandPrefab { get; private set; }
        public string TemplatePrefab { get; private set; }
        public bool Initialized { get; private set; }
    }
}
