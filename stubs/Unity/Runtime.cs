// Stand-in for Unity's engine: Time, Input, Application, Debug, PlayerPrefs, Screen, Camera,
// Resources, TextAsset, ScriptableObject, JsonUtility, SystemInfo and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool mouseDown;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// This stub reports at most one touch, and only on the frame after the host calls
        /// SimulateTap, unlike Unity, which reports every finger currently on the screen.
        /// </summary>
        public static int touchCount { get { return mouseDown ? 1 : 0; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static Touch GetTouch(int index)
        {
            if (!mouseDown) throw new ArgumentException("Index out of bounds.");
            // The phase is always Began, so a touch is never seen moving or ending, as it would be
            // in Unity.
            return new Touch { fingerId = 0, position = mousePosition, phase = TouchPhase.Began };
        }
        public static void ResetInputAxes() { mouseDown = false; keysDown.Clear(); }

        /// <summary>Host: a finger down at this screen point for the next frame.</summary>
        public static void SimulateTap(Vector3 screenPosition) { mousePosition = screenPosition; mouseDown = true; }
        /// <summary>Host: this key down for the next frame.</summary>
        public static void SimulateKey(KeyCode key) { keysDown.Add(key); }
        internal static void EndFrame() { mouseDown = false; keysDown.Clear(); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>Android, or the device named by GAME_PLATFORM (e.g. IPhonePlayer).</summary>
        public static RuntimePlatform platform
        {
            // The platform is Android unless GAME_PLATFORM names another value, unlike Unity,
            // which reports the platform actually running.
            get { return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android; }
        }
        /// <summary>
        /// Always false here, whereas Unity gives true inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string identifier { get { return "com.standin.mirrorpuzzle"; } }
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "gamedata");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// Only prints the URL to the console, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("open " + url); }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Device"; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
        public static void LogException(Exception exception)
        {
            string at = exception.StackTrace?.Split('\n')[0].Trim();
            Console.WriteLine("[exception] " + exception.GetType().Name + ": " + exception.Message + " " + at);
        }
    }

    /// <summary>Kept in one JSON file, persistentDataPath/playerprefs.json, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonNode> values;
        static string loadedFrom;

        static Dictionary<string, JsonNode> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (values == null || loadedFrom != file)
                {
                    values = new Dictionary<string, JsonNode>();
                    loadedFrom = file;
                    if (File.Exists(file))
                        foreach (var kv in JsonNode.Parse(File.ReadAllText(file)).AsObject())
                            values[kv.Key] = kv.Value?.DeepClone();
                }
                return values;
            }
        }

        static void Set(string key, JsonNode value)
        {
            Values[key] = value;
            JsonObject o = new JsonObject();
            foreach (var kv in values) o[kv.Key] = kv.Value?.DeepClone();
            File.WriteAllText(loadedFrom, o.ToJsonString());
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        /// <summary>
        /// Save does nothing in this stub because every Set call already rewrites playerprefs.json,
        /// whereas Unity writes preferences to disk on Save or when the application quits.
        /// </summary>
        public static void Save() { }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonNode v) && v is JsonValue j && j.TryGetValue(out int i) ? i : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out JsonNode v) && v is JsonValue j && j.TryGetValue(out float f) ? f : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonNode v) && v is JsonValue j && j.TryGetValue(out string s) ? s : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, JsonValue.Create(value)); }
        public static void SetFloat(string key, float value) { Set(key, JsonValue.Create(value)); }
        public static void SetString(string key, string value) { Set(key, JsonValue.Create(value)); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920 pixels, whereas Unity reports the real
        /// display's resolution.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    /// <summary>An orthographic camera mapping Screen's pixels onto the world.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public int cullingMask = -1;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>();
                // When no enabled camera is tagged MainCamera, this stub falls back to any enabled
                // camera, while Unity returns null.
                return Array.Find(all, c => c.enabled && c.gameObject.tag == "MainCamera") ?? Array.Find(all, c => c.enabled);
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((p.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type);
            o.name = type.Name;
            return o;
        }
    }

    /// <summary>Loads from the Resources folder copied beside the program: text and assets from JSON, art as placeholders.</summary>
    public static class Resources
    {
        static string FindText(string path)
        {
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(root, path + ext);
                if (File.Exists(file)) return File.ReadAllText(file);
            }
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string name = Path.GetFileName(path);
            // Sprites, fonts and audio clips come back as blank placeholders even when no file
            // exists at that path, where Unity returns null.
            if (type == typeof(Sprite)) return Sprite.CreatePlaceholder(name, 100f, 100f);
            if (type == typeof(Font)) return new Font(name);
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            string text = FindText(path);
            // Untyped, a font is known by its file (src/Resources/<path>.ttf, an empty placeholder).
            if (text == null) return type == typeof(Object) && File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".ttf")) ? new Font(name) : null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(text, asset);
                asset.name = name;
                return asset;
            }
            return new TextAsset(text) { name = name };
        }
    }

    /// <summary>Public fields (and [SerializeField] ones) only, as Unity's serializer; engine objects are left out.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                FieldInfo f = info.Properties[i].AttributeProvider as FieldInfo;
                if (f == null || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Object).IsAssignableFrom(f.FieldType))
                    info.Properties.RemoveAt(i);
            }
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsDefined(typeof(SerializeField)) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        FieldInfo field = f;
                        JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        p.Get = o => field.GetValue(o);
                        p.Set = (o, v) => field.SetValue(o, v);
                        info.Properties.Add(p);
                    }
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type) { return JsonSerializer.Deserialize(json, type, options); }
        public static void FromJsonOverwrite(string json, object target)
        {
            object read = JsonSerializer.Deserialize(json, target.GetType(), options);
            JsonObject present = JsonNode.Parse(json).AsObject();
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (present.ContainsKey(f.Name)) f.SetValue(target, f.GetValue(read));
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
