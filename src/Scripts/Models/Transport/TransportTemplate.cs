/*
 * Describes one transport kind read from JSON: its internal name, localized name, type, prefab
 * name and map prefab name.
 */
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Transport
{
    public class TransportTemplate : TemplateBase
    {
        public string Name;
        public string LocalizedName;
        public string Type;
        public string PrefabName;
        public string MapPrefabName;


        public TransportTemplate(JSONObject jsonData)
        {
            Name = jsonData.GetStringField("name");
            LocalizedName = jsonData.GetStringField("localized_name");
            Type = jsonData.GetStringField("type");
            PrefabName = jsonData.GetStringField("prefab");
            MapPrefabName = jsonData.GetStringField("map_prefab");
        }
    }
}
