// Stand-in for the Unity engine (UnityEngine.SceneManagement): loading a scene unloads the current scene's objects
// (not those under DontDestroyOnLoad), completes on a later frame and raises sceneLoaded. No scene is rebuilt: what a
// scene holds is the prefab Prefabs/Scenes/<scene name> where that file exists, placed in the scene before sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        private readonly string _name;
        private readonly int _buildIndex;

        internal Scene(string name, int buildIndex) { _name = name; _buildIndex = buildIndex; }

        public string name { get { return _name; } }
        public int buildIndex { get { return _buildIndex; } }
        /// <summary>
        /// The path is built from the name alone, whereas in Unity it is where the scene asset
        /// really lies.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + _name + ".unity"; } }
        public bool isLoaded { get { return SceneManager.Loaded.Contains(this); } }
        public int rootCount { get { return GetRootGameObjects().Length; } }

        public bool IsValid() { return _name != null; }

        public GameObject[] GetRootGameObjects()
        {
            var self = this;
            return Engine.LiveGameObjects().Where(g => g.transform.parent == null && g.SceneHandle == self).ToArray();
        }

        public bool Equals(Scene other) { return _name == other._name && _buildIndex == other._buildIndex; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return (_name ?? "").GetHashCode(); }
        public static bool operator ==(Scene a, Scene b) { return a.Equals(b); }
        public static bool operator !=(Scene a, Scene b) { return !a.Equals(b); }
    }

    public static class SceneManager
    {
        // The build's scene list; a scene asked for by index that is not named here is called "Scene<index>".
        public static readonly List<string> BuildScenes = new List<string>();

        internal static readonly List<Scene> Loaded = new List<Scene>();
        /// <summary>
        /// The game starts in a fixed scene named "Core" with build index 0, not in the first scene
        /// of a build list.
        /// </summary>
        private static Scene _active = new Scene("Core", 0);

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager() { Loaded.Add(_active); }

        public static int sceneCount { get { return Loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return BuildScenes.Count; } }

        public static Scene GetActiveScene() { return _active; }

        public static bool SetActiveScene(Scene scene)
        {
            if (!Loaded.Contains(scene)) return false;
            var old = _active;
            _active = scene;
            if (activeSceneChanged != null) activeSceneChanged(old, scene);
            return true;
        }

        public static Scene GetSceneAt(int index) { return Loaded[index]; }

        public static Scene GetSceneByName(string name) { return Loaded.FirstOrDefault(s => s.name == name); }

        public static Scene GetSceneByBuildIndex(int index) { return Loaded.FirstOrDefault(s => s.buildIndex == index); }

        private static Scene Named(string name)
        {
            int index = BuildScenes.IndexOf(name);
            // A name missing from the build list is appended and then loaded, while Unity logs an
            // error and loads nothing for a scene that is not in the build settings.
            if (index < 0) { BuildScenes.Add(name); index = BuildScenes.Count - 1; }
            return new Scene(name, index);
        }

        private static Scene Indexed(int index) { return new Scene(index < BuildScenes.Count ? BuildScenes[index] : "Scene" + index, index); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Start(Named(sceneName), mode); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Start(Indexed(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Start(Named(sceneName), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Start(Indexed(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Start(Named(sceneName), mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Start(Indexed(sceneBuildIndex), mode); }

        private static AsyncOperation Start(Scene scene, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            op.OnActivate = () => Finish(scene, mode);
            Engine.NextFrame(() =>
            {
                op.progress = 0.9f;
                if (op.allowSceneActivation) op.Complete();
            });
            return op;
        }

        private static void Finish(Scene scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var old in Loaded.ToList())
                {
                    foreach (var go in old.GetRootGameObjects()) Engine.DestroyNow(go);
                    Loaded.Remove(old);
                    if (sceneUnloaded != null) sceneUnloaded(old);
                }
            }
            Loaded.Add(scene);
            if (mode == LoadSceneMode.Single)
            {
                var old = _active;
                _active = scene;
                Time.LevelLoadTime = Time.time;
                if (activeSceneChanged != null) activeSceneChanged(old, scene);
            }
            var contents = Resources.Load<GameObject>("Prefabs/Scenes/" + scene.name);
            if (contents != null) Object.Instantiate(contents).SceneHandle = scene;
            Debug.Log("[Scene] loaded " + scene.name);
            if (sceneLoaded != null) sceneLoaded(scene, mode);
            foreach (var b in Engine.FindObjects(typeof(MonoBehaviour), false).Cast<MonoBehaviour>().ToList()) Messages.Send(b, "OnLevelWasLoaded", scene.buildIndex);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Unload(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return Unload(GetSceneByBuildIndex(sceneBuildIndex)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return Unload(scene); }

        /// <summary>
        /// The scene is not checked, so an unknown name or index unloads the default scene value.
        /// Even the last loaded scene can be unloaded here, which Unity does not allow.
        /// </summary>
        private static AsyncOperation Unload(Scene scene)
        {
            var op = new AsyncOperation();
            Engine.NextFrame(() =>
            {
                foreach (var go in scene.GetRootGameObjects()) Engine.DestroyNow(go);
                Loaded.Remove(scene);
                if (sceneUnloaded != null) sceneUnloaded(scene);
                op.Complete();
            });
            return op;
        }

        internal static void ResetScenes()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            Loaded.Clear();
            _active = new Scene("Core", 0);
            Loaded.Add(_active);
        }
    }
}
