// Stand-in for the Unity engine (UnityEngine): time, application paths, the log, PlayerPrefs saved to a file,
// JsonUtility, the screen and an input device that reports nothing pressed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly DateTime Start = DateTime.UtcNow;

        /// <summary>
        /// Time moves only when Advance is called, by the step it is given, not by the real time
        /// between frames as in Unity.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unity averages recent frame times and keeps fixedTime per physics step; here these are
        /// just deltaTime and time.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return time; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return time - LevelLoadTime; } }
        public static float realtimeSinceStartup { get { return (float)(DateTime.UtcNow - Start).TotalSeconds; } }
        internal static float LevelLoadTime;

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void ResetClock()
        {
            time = unscaledTime = deltaTime = unscaledDeltaTime = LevelLoadTime = 0f;
            timeScale = 1f;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event Action quitting;

        public static string persistentDataPath
        {
            get
            {
                // The path comes from the GAME_DATA_PATH environment variable, or else the local
                // application data folder plus Game, and is created on each read, unlike Unity's
                // per-platform path.
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        /// <summary>
        /// These are fixed values whatever the host is: a Linux player, never the editor, always
        /// playing and focused, English, and no network.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isFocused { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "stand-in"; } }
        public static string productName { get { return "Game"; } }
        public static string companyName { get { return "Game"; } }
        public static string identifier { get { return "com.game"; } }
        public static string bundleIdentifier { get { return identifier; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }
        public static bool IsQuitting { get; private set; }

        /// <summary>
        /// Unlike Unity, the process keeps running: Quit only logs, sets IsQuitting and raises
        /// quitting, and OpenURL only logs.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            IsQuitting = true;
            if (quitting != null) quitting();
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

        internal static void RaiseLog(string message, string stackTrace, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            // Listeners of logMessageReceived always get an empty stack trace here, where Unity
            // passes one.
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            Console.WriteLine(prefix + text);
            Application.RaiseLog(text, "", type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// Drawing and Break do nothing here.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonNode> _values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, JsonNode> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, JsonNode>();
                    if (File.Exists(FilePath))
                    {
                        var obj = JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject;
                        if (obj != null) foreach (var pair in obj) _values[pair.Key] = pair.Value?.DeepClone();
                    }
                }
                return _values;
            }
        }

        // Forgets what was read, so that the next call reads the file again (a new start of the game).
        public static void Reload() { _values = null; }

        /// <summary>
        /// Each change rewrites the whole file at once, where Unity holds changes in memory until
        /// Save or quit.
        /// </summary>
        private static void Set(string key, JsonNode value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, JsonValue.Create(value)); }
        public static void SetFloat(string key, float value) { Set(key, JsonValue.Create(value)); }
        public static void SetString(string key, string value) { Set(key, JsonValue.Create(value)); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonNode v;
            return Values.TryGetValue(key, out v) && v is JsonValue jv && jv.TryGetValue(out double d) ? (int)d : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JsonNode v;
            return Values.TryGetValue(key, out v) && v is JsonValue jv && jv.TryGetValue(out double d) ? (float)d : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonNode v;
            return Values.TryGetValue(key, out v) && v is JsonValue jv && jv.TryGetValue(out string s) ? s : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            var obj = new JsonObject();
            foreach (var pair in Values) obj[pair.Key] = pair.Value?.DeepClone();
            File.WriteAllText(FilePath, obj.ToJsonString());
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Public fields and public properties are written and private fields are not, which
        /// differs from the members that Unity's JsonUtility picks.
        /// </summary>
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(Options) { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type) { return string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, Options); }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var fresh = FromJson(json, objectToOverwrite.GetType());
            // A field missing from the JSON takes the freshly built object's value instead of
            // keeping its own, as it would in Unity.
            foreach (var f in objectToOverwrite.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) f.SetValue(objectToOverwrite, f.GetValue(fresh));
        }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1920 by 1080 until SetResolution, and nothing is shown.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static float dpi { get { return 96f; } }
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
