// Stand-in for the Unity engine's services (the host engine is not rebuilt): time, input set by the host, screen,
// application, PlayerPrefs kept in a file, Resources read from a folder, logging and the Android bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta;
        internal static bool InFixed;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Inside a fixed step, deltaTime here is fixedDeltaTime times timeScale, whereas Unity
        /// gives fixedDeltaTime itself there.
        /// </summary>
        public static float deltaTime => InFixed ? fixedDeltaTime * timeScale : frameDelta;
        public static float unscaledDeltaTime => fixedDeltaTime;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            // Each frame is taken to last exactly one fixedDeltaTime of real time, so
            // unscaledDeltaTime is that value too. Unity measures the real time between frames.
            frameDelta = fixedDeltaTime * timeScale;
            time += frameDelta;
        }

        internal static void Reset() { time = 0; frameCount = 0; timeScale = 1; }
    }

    public enum KeyCode { None, Escape, Space, Return, Backspace, LeftArrow, RightArrow, UpArrow, DownArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    /// <summary>Input as the device gives it; the host sets it before a frame and edges clear after the frame.</summary>
    public static class Input
    {
        static bool mouse, mouseDown, mouseUp;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static List<Touch> touches = new List<Touch>();
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is tracked, so the right and middle buttons always read false here, unlike
        /// in Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => index < touches.Count ? touches[index] : throw new ArgumentException("Index out of bounds.");

        public static void SetMouse(bool pressed, Vector3 position)
        {
            mouseDown = pressed && !mouse;
            mouseUp = !pressed && mouse;
            mouse = pressed;
            mousePosition = position;
        }

        public static void SetTouches(params Touch[] now) => touches = now.ToList();
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame()
        {
            mouseDown = mouseUp = false;
            keysDown.Clear();
            touches = touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary }).ToList();
        }

        internal static void Reset()
        {
            mouse = mouseDown = mouseUp = false;
            keysDown.Clear();
            touches.Clear();
            gyro = new Gyroscope();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1334;
        public static int height { get; set; } = 750;
    }

    public enum SystemLanguage { Afrikaans, Arabic, Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Italian, Japanese, Korean, Spanish, Unknown }

    public static class Application
    {
        /// <summary>The language of the machine's user interface, as the device reports its own.</summary>
        public static SystemLanguage systemLanguage { get; set; } =
            Enum.TryParse(new CultureInfo(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
        public static string version { get; set; } = "1.0";
        public static string persistentDataPath { get; set; } = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "FlightGame");
        /// <summary>The addresses the device was asked to open, newest last.</summary>
        public static List<string> OpenedURLs { get; } = new List<string>();
        public static bool IsQuitRequested { get; set; }
        /// <summary>
        /// OpenURL only records the address and Quit only sets IsQuitRequested, whereas Unity opens
        /// the address and ends the player.
        /// </summary>
        public static void OpenURL(string url) => OpenedURLs.Add(url);
        public static void Quit() => IsQuitRequested = true;
    }

    /// <summary>Key-value settings kept in one file under persistentDataPath, written by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            var p = line.Split('\t');
                            if (p.Length != 3) continue;
                            values[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                                : p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)Uri.UnescapeDataString(p[2]);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
                + (kv.Value is string s ? Uri.EscapeDataString(s) : ((IFormattable)kv.Value).ToString(null, CultureInfo.InvariantCulture))));
        }

        /// <summary>Drops what was not saved, as a restart of the program does.</summary>
        public static void Reload() => values = null;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class ResourceRequest
    {
        internal Task<Object> task;
        public bool isDone => task.IsCompleted;
        public Object asset => task.Result;
    }

    /// <summary>Loads assets from the Resources folder beside the program; text files become TextAssets.</summary>
    public static class Resources
    {
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        static string PathOf(string path)
        {
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            return Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            var file = PathOf(path);
            // A TextAsset is made only when T accepts one, so any other asset type gives null even
            // if the file exists. Unity loads textures, sprites and other asset types too.
            return file != null && typeof(T).IsAssignableFrom(typeof(TextAsset)) ? (T)(Object)new TextAsset(File.ReadAllText(file)) : null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var file = PathOf(path);
            return new ResourceRequest
            {
                task = file != null && typeof(T).IsAssignableFrom(typeof(TextAsset))
                    ? File.ReadAllTextAsync(file).ContinueWith(t => (Object)new TextAsset(t.Result))
                    : Task.FromResult<Object>(null)
            };
        }
    }

    public static class Debug
    {
        public static List<string> Lines { get; } = new List<string>();
        static void Write(string kind, object message)
        {
            Lines.Add(kind + message);
            Console.Error.WriteLine(kind + message);
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The device's sensor types (android.hardware.Sensor constants) that it has.</summary>
        public static HashSet<int> DeviceSensors { get; } = new HashSet<int> { 4, 16 };
        static readonly Dictionary<string, object> constants = new Dictionary<string, object>
        {
            ["TYPE_GYROSCOPE"] = 4, ["TYPE_GYROSCOPE_UNCALIBRATED"] = 16, ["SENSOR_SERVICE"] = "sensor"
        };
        readonly string kind;
        readonly int count;
        internal AndroidJavaObject(string kind, int count = 0) { this.kind = kind; this.count = count; }
        public T GetStatic<T>(string field) => field == "currentActivity" ? (T)(object)new AndroidJavaObject("activity") : (T)constants[field];

        /// <summary>
        /// Only these four method names are answered, with local objects, and any other throws,
        /// whereas the real class calls into Java through JNI. getSensorList reports one sensor
        /// when the type is in DeviceSensors and none otherwise.
        /// </summary>
        public T Call<T>(string method, params object[] args)
        {
            switch (method)
            {
                case "getApplicationContext": return (T)(object)new AndroidJavaObject("context");
                case "getSystemService": return (T)(object)new AndroidJavaObject((string)args[0]);
                case "getSensorList": return (T)(object)new AndroidJavaObject("list", DeviceSensors.Contains((int)args[0]) ? 1 : 0);
                case "size": return (T)(object)count;
                default: throw new InvalidOperationException(kind + " has no method " + method);
            }
        }

        /// <summary>
        /// Dispose does nothing here, whereas Unity's releases the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
