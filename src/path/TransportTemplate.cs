/*
 * Holds a transport type's template read from JSON: the name, localized name, type, prefab name
 * and map prefab name. Each field is read with an empty-string default.
 */
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.Transport
{
    public class TransportTemplate : TemplateBase
    {
        public string Name, LocalizedName, Type, PrefabName, MapPrefabName;

        public TransportTemplate(JSONObject jsonData)
        {
            Name               = MyJsonHelper.GetStringField(jsonData, "name", string.Empty);
            LocalizedName      = MyJsonHelper.GetStringField(jsonData, "localized_name", string.Empty);
            Type               = MyJsonHelper.GetStringField(jsonData, "type", string.Empty);
            PrefabName         = MyJsonHelper.GetStringField(jsonData, "prefab", string.Empty);
            MapPrefabName      = MyJsonHelper.GetStringField(jsonData, "map_prefab", string.Empty);
        }
    }
}
