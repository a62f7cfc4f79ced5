/*
 * Reads an optional prefab block from an item's JSON into three prefab reference strings. Each
 * string falls back to an empty string when its own key is missing.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesPrefabs
    {
        private const string _jsonName = "prefabs_properties";
        private const string _prefab = "prefab";
        private const string _inHandPrefab = "in_hand_prefab";
        private const string _templatePrefab = "template_prefab";

        public ItemPropertiesPrefabs(JSONObject itemJson)
        {
            Initialized = false;
            // Without the block, all three strings stay null rather than empty and Initialized
            // stays false. ConstructionObject.PlaceCustomObjects tests Prefab with IsNullOrEmpty,
            // which covers both the null and the empty default.
            if (itemJson.HasField(_jsonName))
            {
                JSONObject json = itemJson[_jsonName];
                Prefab = json.GetStringField(_prefab, string.Empty);
                InHandPrefab = json.GetStringField(_inHandPrefab, string.Empty);
                TemplatePrefab = json.GetStringField(_templatePrefab, string.Empty);
                Initialized = true;
            }
        }

        public string Prefab { get; private set; }
        public string InHandPrefab { get; private set; }
        public string TemplatePrefab { get; private set; }
        public bool Initialized { get; private set; }
    }
}
