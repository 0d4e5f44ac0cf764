// Stand-in for the rest of the UnityEngine namespace that the scripts call: math types, Debug,
// Application, Screen, Input, PlayerPrefs (kept in a file), JsonUtility (through Newtonsoft.Json),
// Camera, Canvas, CanvasGroup, Sprite, Texture2D, audio, attributes, WWW and the Android bridge
// (no Android here: it prints the Java calls). Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        public static Quaternion Euler(float x, float y, float z)
        {
            double r = Math.PI / 360;
            double cx = Math.Cos(x * r), sx = Math.Sin(x * r), cy = Math.Cos(y * r), sy = Math.Sin(y * r), cz = Math.Cos(z * r), sz = Math.Sin(z * r);
            return new Quaternion((float)(sx * cy * cz + cx * sy * sz), (float)(cx * sy * cz - sx * cy * sz), (float)(cx * cy * sz - sx * sy * cz), (float)(cx * cy * cz + sx * sy * sz));
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 center { get { return new Vector2(x + width / 2, y + height / 2); } }
        public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float Round(float f) { return (float)Math.Round(f); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// These are fixed, settable fields here. In Unity, the version and identifier come from
        /// the player settings and cannot be set.
        /// </summary>
        public static string version = "1.0";
        public static string identifier = "com.example.app";

        /// <summary>The folder named by STANDIN_DATA, else one under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("STANDIN_DATA");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".standin-player");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Only prints the address here, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        /// <summary>
        /// Prints and sets StandInPlayer.quit here instead of closing the player as Unity does.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); StandInPlayer.quit = true; }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }
    public static class SleepTimeout { public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, settable values here. Unity reports the real screen size and does not
        /// let it be set.
        /// </summary>
        public static int width = 1080, height = 1920;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static bool fullScreen;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum KeyCode { None, Escape, Return, Space }

    public class Gyroscope
    {
        public bool enabled;
        /// <summary>
        /// Stays at identity here, where Unity reads the device's sensor.
        /// </summary>
        public Quaternion attitude = Quaternion.identity;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static bool multiTouchEnabled = true;
        public static readonly Gyroscope gyro = new Gyroscope();
        /// <summary>Stand-in only: the host holds a key for the next frame.</summary>
        public static void Press(KeyCode key) { held.Add(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        /// <summary>
        /// Same as GetKey in this stub: true from Press until the next EndFrame. In Unity, it is
        /// true only on the frame the key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key); }
        internal static void EndFrame() { held.Clear(); }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path))
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        // A value read back from the file is a long, one set since then an int.
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        /// <summary>
        /// Setters change only the values in memory. The file is written only by Save or DeleteAll,
        /// whereas Unity also writes the prefs when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
    }

    public static class JsonUtility
    {
        private class UnityRules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && f.FieldType != typeof(object))
                    .Cast<MemberInfo>().ToList();
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityRules() };

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            T value;
            try { value = JsonConvert.DeserializeObject<T>(json, settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            Fill(value, 0);
            return value;
        }

        // Unity leaves no field of a serializable class or list type null.
        private static void Fill(object o, int depth)
        {
            if (o == null || depth > 7 || o is string) return;
            if (o is IEnumerable items) { foreach (var item in items) Fill(item, depth + 1); return; }
            foreach (var f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.FieldType == typeof(object) || f.FieldType == typeof(string)) continue;
                object v = f.GetValue(o);
                if (v == null && (f.FieldType.IsDefined(typeof(SerializableAttribute), false) || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) && !f.FieldType.IsArray && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(o, v = Activator.CreateInstance(f.FieldType));
                else if (v == null && f.FieldType.IsArray) f.SetValue(o, v = Array.CreateInstance(f.FieldType.GetElementType(), 0));
                if (v != null && !f.FieldType.IsPrimitive && !f.FieldType.IsEnum) Fill(v, depth + 1);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The tooltip text is dropped here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class HelpURLAttribute : Attribute { public HelpURLAttribute(string url) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        /// <summary>The first active camera tagged MainCamera, else the first active camera.</summary>
        public static Camera main
        {
            get
            {
                var all = StandInPlayer.LiveObjects().SelectMany(g => g.GetComponents<Camera>()).ToList();
                // Unlike Unity, which gives null when no camera is tagged MainCamera, this falls
                // back to the first camera found.
                return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
            }
        }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class Material : Object { }

    public class Texture2D : Object
    {
        public int width, height;
        /// <summary>Stand-in only: the address the texture came from.</summary>
        public string url;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Does nothing here, where Unity compresses the texture's pixels.
        /// </summary>
        public void Compress(bool highQuality) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture.url ?? texture.name };
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Prints the clip's name instead of playing it.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("Sound: " + (clip == null ? "(none)" : clip.name)); }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            // Ignores the camera and tests the point against the rect's own local rect as if it
            // were in screen pixels, where Unity maps the screen point into the rect's plane.
            return rect != null && rect.rect.Contains(screenPoint);
        }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }

    /// <summary>No Android here: a Java class or object only prints the calls made on it.</summary>
    public class AndroidJavaObject
    {
        internal string description;
        protected AndroidJavaObject() { }
        public AndroidJavaObject(string className, params object[] args)
        {
            description = "new " + className + "(" + string.Join(", ", args.Select(Describe)) + ")";
            Console.WriteLine("Java: " + description);
        }
        internal static string Describe(object o) { return o is AndroidJavaObject j ? j.description : o is string s ? "\"" + s + "\"" : Convert.ToString(o); }
        public T GetStatic<T>(string field)
        {
            string name = description + "." + field;
            Console.WriteLine("Java: get " + name);
            // Returns the field's dotted name for a string and a new printing object for an
            // AndroidJavaObject, never the real field value as Unity would. Other types give their
            // default.
            if (typeof(T) == typeof(string)) return (T)(object)name;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject { description = name };
            return default(T);
        }
        public void Call(string method, params object[] args)
        {
            Console.WriteLine("Java: " + description + "." + method + "(" + string.Join(", ", args.Select(Describe)) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { description = className; }
    }
}
