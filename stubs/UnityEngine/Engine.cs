// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): time, input, the
// application, saved preferences, resources and scene loading, plain, so the game's code runs without
// Unity. The host (StandIn.Host) steps time and sets the input state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        internal static void Reset() { deltaTime = 0; time = 0; }
        internal static void Advance(float dt) { deltaTime = dt; time += dt; }
    }

    public enum KeyCode { None, Escape }

    /// <summary>Input is state the host sets; the Down and Up edges last one frame.</summary>
    public static class Input
    {
        static readonly bool[] _held = new bool[3], _wasHeld = new bool[3], _down = new bool[3], _up = new bool[3];
        static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _keysWere = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButton(int button) => _held[button];
        public static bool GetMouseButtonDown(int button) => _down[button];
        public static bool GetMouseButtonUp(int button) => _up[button];
        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);

        /// <summary>Host side: holds or releases a mouse button from the next frame on.</summary>
        public static void SetMouseButton(int button, bool held) => _held[button] = held;
        /// <summary>Host side: holds or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool held) { if (held) _keys.Add(key); else _keys.Remove(key); }

        internal static void Reset()
        {
            Array.Clear(_held); Array.Clear(_wasHeld); Array.Clear(_down); Array.Clear(_up);
            _keys.Clear(); _keysDown.Clear(); _keysWere.Clear();
            mousePosition = Vector3.zero;
        }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++) { _down[i] = _held[i] && !_wasHeld[i]; _up[i] = !_held[i] && _wasHeld[i]; }
            _keysDown.Clear();
            foreach (var k in _keys) if (!_keysWere.Contains(k)) _keysDown.Add(k);
        }

        internal static void EndFrame()
        {
            Array.Copy(_held, _wasHeld, 3);
            _keysWere.Clear();
            _keysWere.UnionWith(_keys);
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        /// <summary>The game runs as the player, never as the editor.</summary>
        public static bool isEditor => false;
        public static string persistentDataPath => Host.DataFolder;
        public static string dataPath => Path.Combine(Host.DataFolder, "Data");
        public static string streamingAssetsPath => Path.Combine(Host.DataFolder, "StreamingAssets");
        public static void OpenURL(string url) => Host.Report("open " + url);
        public static void Quit()
        {
            Host.QuitRequested = true;
            Host.Report("quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>Kept in a file of the data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _values = new Dictionary<string, JsonElement>();
        static string FilePath => Path.Combine(Host.DataFolder, "PlayerPrefs.json");

        internal static void Load()
        {
            _values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        public static void SetInt(string key, int value) => _values[key] = JsonSerializer.SerializeToElement(value);
        public static int GetInt(string key, int defaultValue = 0) =>
            _values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
    }

    /// <summary>Serialises public fields, as Unity's does.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    /// <summary>There is no art and no sound: assets are blank placeholders named after their path;
    /// GameObjects are the prefabs the host builds.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(GameObject));

        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (type == typeof(GameObject)) return Host.LoadPrefab(path);
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4) { name = path }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            if (type == typeof(Texture2D)) return new Texture2D(4, 4) { name = path };
            if (type == typeof(AudioClip)) return new AudioClip { name = path };
            if (type == typeof(Material)) return new Material { name = path };
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame: the current scene is destroyed and the named one built.</summary>
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);
    }
}
