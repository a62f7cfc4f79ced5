// Stand-in for the Unity engine (UnityEngine): Resources.Load reads the game's src/Resources folder as copied to the
// output. A text asset is the file's text; a prefab is a plain JSON file (see Prefabs) built into a game object;
// art (sprites, textures, materials, clips, ...) loads as a blank placeholder; a missing prefab loads as null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }

        public byte[] bytes { get { return _bytes; } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };
        private static readonly Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();

        public static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        private static string FindFile(string path)
        {
            foreach (var ext in TextExtensions)
            {
                var file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var type = systemTypeInstance ?? typeof(Object);
            if (type == typeof(TextAsset))
            {
                var file = FindFile(path);
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(path) };
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = LoadPrefab(path);
                if (prefab == null)
                {
                    if (type != typeof(Object)) return null;
                    var file = FindFile(path);
                    return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(path) };
                }
                return type == typeof(Object) || type == typeof(GameObject) ? (Object)prefab : prefab.GetComponent(type);
            }
            // A ScriptableObject asset is never loaded here, so this always gives null, while
            // Unity returns the asset saved at that path.
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            // Unlike Unity, which returns null when no asset exists at the path, any other
            // concrete type gets a new blank placeholder even when no file is there, so a null
            // check never catches a missing sprite or texture.
            return Placeholder(type, path);
        }

        // Art is not shipped: a sprite, texture, material, clip or font that is asked for is a blank placeholder.
        private static Object Placeholder(Type type, string path)
        {
            if (type.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            return asset;
        }

        private static GameObject LoadPrefab(string path)
        {
            GameObject prefab;
            if (PrefabCache.TryGetValue(path, out prefab) && !ReferenceEquals(prefab, null)) return prefab;
            var file = FindFile(path);
            if (file == null || !file.EndsWith(".json")) return null;
            prefab = Prefabs.Build(File.ReadAllText(file), path);
            if (prefab != null) PrefabCache[path] = prefab;
            return prefab;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path);
            // Only a folder's direct files are loaded here. A path that names a single file gives
            // an empty array, whereas Unity returns that file's assets.
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), type)).Where(o => o != null).ToArray();
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            // The asset is read during this call, and only the completion is put off to the next
            // frame, while Unity loads in the background.
            request.Result = Load(path, type);
            Engine.NextFrame(request.Complete);
            return request;
        }

        /// <summary>
        /// This body is empty, so nothing is freed, unlike Unity, which unloads the asset from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            // Nothing is freed; the operation only completes on the next frame.
            Engine.NextFrame(op.Complete);
            return op;
        }
    }
}
