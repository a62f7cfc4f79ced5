/*
 * Loads a name-to-path table from JSON and uses it to load prefabs from Resources and instantiate
 * them. Initialize fills the static Paths and Sounds dictionaries that every static helper reads,
 * so it must run before any lookup by name. The helpers differ only in how they place the new
 * object under a parent: given local values, a world position, an optional reset, the prefab's own
 * scale, or NGUI's child helper. An unknown name, or a path that loads nothing, gives null.
 */
using System.Collections.Generic;
using Controllers.MainManagers.GameReferences;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers
{
    public class AssetResourcesManager : MonoBehaviour
    {
        /// <summary>
        /// Maps a prefab name to its Resources path and is filled from the "prefabs" JSON object.
        /// It is static, so every caller shares one table.
        /// </summary>
        public static Dictionary<string, string> Paths = new Dictionary<string, string>();
        /// <summary>
        /// Maps a sound name to its path and is filled from the "sounds" JSON object.
        /// </summary>
        public static Dictionary<string, string> Sounds = new Dictionary<string, string>();

        public void Initialize(ReferencesManager referencesManager)
        {
            // The JSON text is stored under the "Paths" key of the references table. Both a
            // "prefabs" and a "sounds" object must exist in it, and each of their values is read
            // as a string.
            var jsonString = referencesManager.References["Paths"];

            var resReferencesJson = new JSONObject(jsonString).ConvertToDictStringObject();

            var prefabsReferenceJson = resReferencesJson["prefabs"].ConvertToDictStringObject();

            foreach (var pair in prefabsReferenceJson)
            {
                // Plain assignment means a repeated key, or a second Initialize call, overwrites
                // the old path. Keys from an earlier call that are not repeated stay in the table.
                Paths[pair.Key] = pair.Value.str;
            }

            var soundReferenceJson = resReferencesJson["sounds"].ConvertToDictStringObject();
            foreach (var pair in soundReferenceJson)
            {
                Sounds[pair.Key] = pair.Value.str;
            }
        }

        /// <summary>
        /// Unlike the Instantiate helpers, which return null silently, this one logs an error for
        /// an unknown name before returning null.
        /// </summary>
        public static GameObject AddChildFromReference(GameObject parent, string prefabName)
        {
            if (Paths.ContainsKey(prefabName))
            {
                return AddChild(parent, Paths[prefabName]);
            }

            Debug.LogError(prefabName + " not exist in path");
            return null;
        }

        public static GameObject InstantiateFromReferenceLocal(string prefabName, GameObject parent,
            Vector3 localPosition, Vector3 localScale, Quaternion localRotation)
        {
            if (Paths.ContainsKey(prefabName))
            {
                var resObject = Resources.Load(Paths[prefabName]) as GameObject;
                if (resObject == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }

                var gameObject = Instantiate(resObject) as GameObject;
                var gameObjectTransform = gameObject.transform;

                if (parent != null)
                {
                    // The parent is set first so that the local values set next are relative to
                    // it. With a null parent they act as world values.
                    gameObjectTransform.parent = parent.transform;
                }

                gameObjectTransform.localPosition = localPosition;
                gameObjectTransform.localScale = localScale;
                gameObjectTransform.localRotation = localRotation;

                return gameObject;
            }

            return null;
        }

        public static GameObject InstantiateFromReferenceGlobal(string prefabName,
            GameObject parent, Vector3 globalPosition, Vector3 localScale, Quaternion localRotation)
        {
            if (Paths.ContainsKey(prefabName))
            {
                var resObject = Resources.Load(Paths[prefabName]) as GameObject;
                if (resObject == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }

                var gameObject = Instantiate(resObject) as GameObject;
                var gameObjectTransform = gameObject.transform;

                if (parent != null)
                {
                    gameObjectTransform.parent = parent.transform;
                }

                // The world position is kept whatever the parent is, while scale and rotation stay
                // relative to the parent.
                gameObjectTransform.position = globalPosition;
                gameObjectTransform.localScale = localScale;
                gameObjectTransform.localRotation = localRotation;

                return gameObject;
            }

            return null;
        }

        /// <summary>
        /// Without resetTransformData, the prefab's world pose is kept, because Unity's parent
        /// setter preserves world position, rotation and scale. With it, the object sits at the
        /// parent's origin with unit scale. The reset only happens when a parent is given.
        /// </summary>
        public static GameObject InstantiateFromReference(string prefabName, GameObject parent = null, bool resetTransformData = false)
        {
            if (Paths.ContainsKey(prefabName))
            {
                var resObject = Resources.Load(Paths[prefabName]) as GameObject;
                if (resObject == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }

                var gameObject = Instantiate(resObject) as GameObject;

                if (parent != null)
                {
                    var gameObjectTransform = gameObject.transform;
                    gameObjectTransform.parent = parent.transform;

                    if (resetTransformData)
                    {
                        gameObjectTransform.localScale = Vector3.one;
                        gameObjectTransform.localPosition = Vector3.zero;
                        gameObjectTransform.localRotation = Quaternion.identity;
                    }
                }

                return gameObject;
            }

            return null;
        }

        public static GameObject InstantiateFromReferenceScaleSaving(string prefabName, GameObject parent)
        {
            if (Paths.ContainsKey(prefabName))
            {
                var resObject = Resources.Load(Paths[prefabName]) as GameObject;
                if (resObject == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }

                var gameObject = Instantiate(resObject) as GameObject;

                if (parent != null)
                {
                    var gameObjectTransform = gameObject.transform;
                    // Saved before parenting because the parent setter changes localScale to keep
                    // the world scale. With prefab scale 1 and parent scale 2, localScale becomes
                    // 0.5 and is set back to 1 below.
                    var localScale = gameObjectTransform.localScale;

                    gameObjectTransform.parent = parent.transform;

                    gameObjectTransform.localPosition = Vector3.zero;
                    gameObjectTransform.localRotation = Quaternion.identity;
                    gameObjectTransform.localScale = localScale;
                }

                return gameObject;
            }

            return null;
        }

        /// <summary>
        /// The name must be a key of Paths, since the indexer is used with no check first. Returns
        /// the loaded prefab asset itself, not an instance.
        /// </summary>
        public static GameObject LoadPrefabFromReference(string prefabName)
        {
            var resObject = Resources.Load(Paths[prefabName]) as GameObject;
            if (resObject == null)
            {
                Debug.LogError(prefabName + " not exist");
                return null;
            }

            return resObject;
        }

        private static GameObject AddChild(GameObject parent, string pathToPrefab)
        {
            var prefab = Resources.Load(pathToPrefab) as GameObject;
            if (prefab == null)
            {
                Debug.LogError(pathToPrefab + " not exist");
                return null;
            }

            // NGUI's helper instantiates the prefab as a child of parent.
            var gameObject = NGUITools.AddChild(parent, prefab);


            return gameObject;
        }

        /// <summary>
        /// A null or empty name keeps Unity's default name. The local transform is reset after
        /// parenting, so the object sits at the parent's origin, or at the world origin when there
        /// is no parent.
        /// </summary>
        public static GameObject CreateEmptyGameObject(string nameOfGameObject, Transform parent = null)
        {
            var gameObject = new GameObject();

            if (!string.IsNullOrEmpty(nameOfGameObject))
            {
                gameObject.name = nameOfGameObject;
            }

            var transform = gameObject.transform;
            if (parent != null)
            {
                transform.parent = parent;
            }

            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            transform.localEulerAngles = Vector3.zero;

            return gameObject;
        }
    }
}
