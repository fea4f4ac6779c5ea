// Stand-in for the Unity engine: time, input, screen, application, resources, player prefs, debug log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Follows the frame's scaled delta here, while Unity's fixedDeltaTime is its own settable
        /// interval for physics steps, 0.02 by default.
        /// </summary>
        public static float fixedDeltaTime => deltaTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { timeScale = 1; deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>What the player's fingers and mouse do: set by the host.</summary>
    public static class Input
    {
        static Touch[] _touches = new Touch[0];
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => _touches.Length;
        public static Touch[] touches => _touches.ToArray();
        public static Touch GetTouch(int index) => _touches[index];
        public static void SetTouches(params Touch[] touches) { _touches = touches; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        static string _persistent;
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string persistentDataPath
        {
            get { if (_persistent == null) persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent"); return _persistent; }
            set { _persistent = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }
        /// <summary>
        /// Always LinuxPlayer, whatever machine runs it, unlike Unity, which reports the platform
        /// it actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName => Engine.sceneName;
        public static int loadedLevel => Engine.sceneIndex;
        /// <summary>Prints each address that the game opens.</summary>
        public static Action<string> openURL = url => Console.WriteLine("Open URL: " + url);

        public static void LoadLevel(string name) => Engine.RequestLoad(name, null);
        public static void LoadLevel(int index) => Engine.RequestLoad(Engine.SceneName(index), null);
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(name, op);
            return op;
        }
        public static AsyncOperation LoadLevelAsync(int index) => LoadLevelAsync(Engine.SceneName(index));
        /// <summary>
        /// Hands the address to the openURL delegate, which by default only prints it, where Unity
        /// opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => openURL(url);
        public static void Quit() { Engine.quit = true; }
    }

    /// <summary>Resources/ under Application.dataPath: text files as TextAsset, image files as Sprite.</summary>
    public static class Resources
    {
        static readonly string[] TextEndings = { ".xml", ".txt", ".json", ".bytes", ".csv" };
        static readonly string[] ImageEndings = { ".png", ".jpg", ".jpeg" };
        static string Root => Path.Combine(Application.dataPath, "Resources");

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
                foreach (string e in TextEndings)
                    if (File.Exists(Path.Combine(Root, path + e))) return new TextAsset(File.ReadAllText(Path.Combine(Root, path + e))) { name = Path.GetFileName(path) };
            if (type == typeof(Sprite) || type == typeof(Object))
                foreach (string e in ImageEndings)
                    if (File.Exists(Path.Combine(Root, path + e))) return new Sprite(Path.GetFileName(path));
            return null;
        }
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), typeof(T)))
                .OfType<T>().ToArray();
        }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, so they last between runs.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Reload() { _values = null; }

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values != null) return _values;
                string path = FilePath;
                _values = new Dictionary<string, string>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) _values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return _values;
            }
        }

        public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));

        /// <summary>
        /// Rewrites the whole file on every change, while Unity keeps changes in memory until Save
        /// or a normal quit.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the host may silence them.</summary>
        public static Action<string> logger = s => { };
        /// <summary>
        /// By default the logger drops every line, and warnings and errors take the same path as
        /// plain logs, where Unity writes each to its console and log with its own severity.
        /// </summary>
        public static void Log(object message) => logger(message?.ToString());
        public static void LogWarning(object message) => logger(message?.ToString());
        public static void LogError(object message) => logger(message?.ToString());
    }
}
