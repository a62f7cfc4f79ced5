/*
 * Loads each listed atlas prefab through AssetResourcesManager and indexes its UIAtlas component
 * for lookup by name. The constructor reads the static Paths table, so
 * AssetResourcesManager.Initialize must have run before this object is created.
 */
using System.Collections.Generic;
using Controllers.MainManagers;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Controllers
{
    public class AtlasManager
    {
        private Dictionary<string, UIAtlas> _atlasDictionary;

        /// <summary>
        /// These are keys into AssetResourcesManager.Paths, not atlas names.
        /// </summary>
        private readonly List<string> _atlasesPathKeys = new List<string>
        {
            "InterfaceAtlas",
            "InterfaceHudAtlas",
            "InterfaceHdAtlas",
            "NoAlphaIconsAtlas",
            "ItemsIconsAtlas",
            "ItemsIcons2Atlas"
        };

        public AtlasManager()
        {
            _atlasDictionary = new Dictionary<string, UIAtlas>();

            foreach (var atlasPathKey in _atlasesPathKeys)
            {
                var atlasGameObject = AssetResourcesManager.LoadPrefabFromReference(atlasPathKey);
                if (atlasGameObject != null)
                {
                    var atlas = atlasGameObject.GetComponent<UIAtlas>();
                    if (atlas != null)
                    {
                        // Indexed by the atlas object's name, which may differ from its path key,
                        // and a later atlas with the same name replaces the earlier one. A prefab
                        // without a UIAtlas component is skipped without a log.
                        _atlasDictionary[atlas.name] = atlas;
                    }
                }
                else
                {
                    Debug.LogError("Atlas " + atlasPathKey + "can't load");
                }
            }
        }

        /// <summary>
        /// Unknown names log an error and return null.
        /// </summary>
        public UIAtlas GetAtlasByName(string atlasName)
        {
            if (_atlasDictionary.ContainsKey(atlasName))
            {
                return _atlasDictionary[atlasName];
            }
            
            Debug.LogError("Atlas " + atlasName + " not found");
            return null;
        }
    }
}
