// Stand-in for the Unity engine (UnityEngine): the player loop. UnityEngine.StandIn is the stand-in's own namespace,
// not Unity's: Engine.RunFrame() is the one entry that a host (or a test) calls to run one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        private static readonly List<GameObject> GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<Collider> Colliders = new List<Collider>();
        private static readonly List<Object> PendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> TimedDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly List<Action> FrameActions = new List<Action>();
        internal static bool BuildingAsset;
        internal static Scene DontDestroyScene = new Scene("DontDestroyOnLoad", -1);

        public const float FrameTime = 1f / 30f;

        public static int FrameCount { get; private set; }

        // Runs one frame: Start, FixedUpdate, contacts, Update, coroutines, LateUpdate, Invoke timers, end of frame, destruction.
        public static void RunFrame()
        {
            // Unlike Unity, every frame lasts exactly FrameTime, and FixedUpdate runs once per
            // frame instead of as many times as fixedDeltaTime fits into the time that has passed.
            Time.Advance(FrameTime);
            FrameCount++;
            var actions = FrameActions.ToList();
            FrameActions.Clear();
            foreach (var a in actions)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (var b in LiveBehaviours()) if (!b.Started && b.isActiveAndEnabled) { b.Started = true; Messages.Call(b, "Start"); }
            foreach (var b in LiveBehaviours()) if (b.Started && b.isActiveAndEnabled) Messages.Call(b, "FixedUpdate");
            Physics.SendContacts();
            foreach (var b in LiveBehaviours()) if (b.Started && b.isActiveAndEnabled) Messages.Call(b, "Update");
            StepCoroutines(false);
            foreach (var b in LiveBehaviours()) if (b.Started && b.isActiveAndEnabled) Messages.Call(b, "LateUpdate");
            foreach (var b in LiveBehaviours()) RunInvokes(b);
            StepCoroutines(true);
            foreach (var pair in TimedDestroy.Where(p => p.Value <= Time.time).ToList()) { TimedDestroy.Remove(pair); QueueDestroy(pair.Key); }
            FlushDestroy();
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); }

        // Destroys every object (scene and DontDestroyOnLoad) and resets the clock: a fresh engine for the next run.
        public static void Reset()
        {
            foreach (var go in GameObjects.ToList()) if (go.transform.parent == null && !go.IsAsset) DestroyNow(go);
            PendingDestroy.Clear();
            TimedDestroy.Clear();
            FrameActions.Clear();
            SceneManager.ResetScenes();
            Time.ResetClock();
        }

        internal static void NextFrame(Action action) { FrameActions.Add(action); }

        private static List<MonoBehaviour> LiveBehaviours() { return Behaviours.Where(b => !b.IsDestroyed).ToList(); }

        // The colliders that physics sees: enabled, on active objects of a scene.
        internal static List<Collider> LiveColliders() { return Colliders.Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList(); }

        internal static IEnumerable<GameObject> LiveGameObjects() { return GameObjects.Where(g => !g.IsDestroyed && !g.IsAsset).ToList(); }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in GameObjects)
            {
                if (go.IsDestroyed || go.IsAsset || !includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.Components) if (!c.IsDestroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void Register(GameObject go) { GameObjects.Add(go); }

        // A copied hierarchy (Instantiate) joins the scene: its behaviours are registered and the active ones woken.
        internal static void Bring(GameObject root)
        {
            var all = root.SelfAndDescendants(true).ToList();
            foreach (var go in all) go.IsAsset = false;
            foreach (var go in all) Behaviours.AddRange(go.Alive.OfType<MonoBehaviour>());
            foreach (var go in all) Colliders.AddRange(go.Alive.OfType<Collider>());
            foreach (var go in all.Where(g => g.activeInHierarchy)) foreach (var b in go.Alive.OfType<MonoBehaviour>()) Wake(b);
        }

        internal static void OnComponentAdded(Component component)
        {
            if (component is Collider && !component.gameObject.IsAsset) Colliders.Add((Collider)component);
            var b = component as MonoBehaviour;
            if (b == null || b.gameObject.IsAsset) return;
            Behaviours.Add(b);
            if (b.gameObject.activeInHierarchy) Wake(b);
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!b.Awoken)
            {
                b.Awoken = true;
                Messages.Call(b, "Awake");
            }
            if (b.isActiveAndEnabled && !b.EnabledCalled)
            {
                b.EnabledCalled = true;
                Messages.Call(b, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour b)
        {
            if (!b.EnabledCalled) return;
            b.EnabledCalled = false;
            Messages.Call(b, "OnDisable");
        }

        internal static Dictionary<GameObject, bool> SnapshotActive(GameObject root)
        {
            return root.SelfAndDescendants(true).ToDictionary(g => g, g => g.activeInHierarchy);
        }

        internal static void ApplyActivation(Dictionary<GameObject, bool> before)
        {
            foreach (var pair in before)
            {
                var go = pair.Key;
                if (go.IsAsset || go.IsDestroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == pair.Value) continue;
                foreach (var b in go.Alive.OfType<MonoBehaviour>().ToList())
                {
                    if (now) Wake(b);
                    else
                    {
                        Sleep(b);
                        b.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour behaviour, bool wasLive)
        {
            var b = behaviour as MonoBehaviour;
            if (b == null || b.gameObject.IsAsset) return;
            if (b.isActiveAndEnabled && !wasLive) Wake(b);
            else if (!b.isActiveAndEnabled && wasLive) Sleep(b);
        }

        internal static void QueueDestroy(Object obj) { if (!PendingDestroy.Contains(obj)) PendingDestroy.Add(obj); }

        internal static void QueueDestroyAt(Object obj, float time) { TimedDestroy.Add(new KeyValuePair<Object, float>(obj, time)); }

        private static void FlushDestroy()
        {
            while (PendingDestroy.Count > 0)
            {
                var list = PendingDestroy.ToList();
                PendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.IsDestroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.Children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.Components.ToList()) if (!(c is Transform)) DestroyNow(c);
                if (go.transform.parent != null) go.transform.parent.Children.Remove(go.transform);
                go.transform.IsDestroyed = true;
                go.IsDestroyed = true;
                GameObjects.Remove(go);
                return;
            }
            var component = obj as Component;
            if (component is Transform) { DestroyNow(component.gameObject); return; }
            if (component != null)
            {
                var b = component as MonoBehaviour;
                if (b != null)
                {
                    Sleep(b);
                    b.StopAllCoroutines();
                    b.Invokes.Clear();
                    if (b.Awoken) Messages.Call(b, "OnDestroy");
                    Behaviours.Remove(b);
                }
                component.IsDestroyed = true;
                component.gameObject.Components.Remove(component);
                if (component is Collider) Colliders.Remove((Collider)component);
                return;
            }
            obj.IsDestroyed = true;
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (var b in LiveBehaviours())
            {
                foreach (var c in b.Coroutines.ToList()) c.Step(endOfFrame);
                b.Coroutines.RemoveAll(c => c.IsDone);
            }
        }

        private static void RunInvokes(MonoBehaviour b)
        {
            foreach (var timer in b.Invokes.ToList())
            {
                if (timer.Time > Time.time || b.IsDestroyed) continue;
                if (timer.RepeatRate > 0f) timer.Time += timer.RepeatRate;
                else b.Invokes.Remove(timer);
                if (b.isActiveAndEnabled || timer.RepeatRate <= 0f) Messages.Invoke(b, timer.MethodName, null);
            }
        }
    }

    // Finds and calls the messages (Awake, Update, OnClick, ...) by reflection on private methods, as the engine does.
    public static class Messages
    {
        private static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> Cache = new Dictionary<Tuple<Type, string, int>, MethodInfo>();

        public static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = Tuple.Create(type, name, argCount);
            MethodInfo found;
            if (Cache.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
            }
            Cache[key] = found;
            return found;
        }

        internal static void Call(MonoBehaviour b, string name)
        {
            var m = Find(b.GetType(), name, 0);
            if (m == null) return;
            var result = Run(b, m, new object[0]);
            if (result is IEnumerator e && (name == "Start" || name == "OnEnable" || name == "Awake")) b.StartCoroutine(e);
        }

        internal static object Invoke(MonoBehaviour b, string name, object value)
        {
            var m = (value != null ? Find(b.GetType(), name, 1) : null) ?? Find(b.GetType(), name, 0);
            if (m == null) return null;
            return Run(b, m, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
        }

        internal static bool Send(MonoBehaviour b, string name, object value)
        {
            var m = Find(b.GetType(), name, 1) ?? Find(b.GetType(), name, 0);
            if (m == null) return false;
            Run(b, m, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
            return true;
        }

        private static object Run(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }

    internal class InvokeTimer
    {
        public readonly string MethodName;
        public float Time;
        public readonly float RepeatRate;

        public InvokeTimer(string methodName, float time, float repeatRate)
        {
            MethodName = methodName;
            Time = time;
            RepeatRate = repeatRate;
        }
    }
}
