// Stand-in for the rest of the Unity engine that the game calls: Time, Application, Screen, Input
// (the phone's sensors, set by the host or a test), Debug, PlayerPrefs (a file under
// persistentDataPath), Resources, the script attributes, and the devices: audio (AudioSource time
// runs with the frame loop; clips are blank placeholders), Animator (calls recorded; animation
// events are the host's part), Camera, Canvas, Handheld and the Android Java bridge (calls
// recorded). Members are those the game and its packages call; it is not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }

    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1, AfterAssembliesLoaded = 2, BeforeSplashScreen = 3, SubsystemRegistration = 4 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; private set; }
        public RuntimeInitializeOnLoadMethodAttribute() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// In this stub fixedTime is just the scaled frame time. In Unity it is the time at which
        /// the latest fixed-rate step began.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            timeScale = 1f;
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get { return Host.PersistentDataPath; } }
        public static string dataPath { get { return Host.ContentFolder; } }
        public static string version { get { return "1.0.0"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying { get { return true; } }

        /// <summary>Records the URL; the host shows it.</summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }

        /// <summary>Asks the host to end the run.</summary>
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 640;
        public static int height { get; private set; } = 1136;
        /// <summary>
        /// In this stub fullscreen is ignored and the new size applies at once. In Unity the switch
        /// happens only after the current frame has finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class Input
    {
        /// <summary>The phone's accelerometer; the host or a test sets it.</summary>
        public static Vector3 acceleration { get; set; }
        /// <summary>
        /// Both this property and acceleration have public setters here so a host or test can feed
        /// input. In Unity both are read-only values taken from the device.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class UnityLogger : ILogger { public bool logEnabled { get; set; } = true; }

        public static ILogger unityLogger { get; } = new UnityLogger();
        public static bool isDebugBuild { get { return false; } }

        static void Write(LogType type, object message)
        {
            // An error, exception or assertion is added to Host.Errors even when logEnabled is
            // false. Only the console line depends on logEnabled, whereas switching off Unity's
            // logger drops the message entirely.
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) Host.Errors.Add(Convert.ToString(message));
            if (unityLogger.logEnabled) Console.WriteLine("[{0}] {1}", type, message);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogAssertion(object message) { Write(LogType.Assert, message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }

    /// <summary>Keeps int, float and string values in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static string s_File;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null || s_File != FilePath)
                {
                    s_File = FilePath;
                    s_Values = File.Exists(s_File)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(s_File))
                        : new Dictionary<string, JsonElement>();
                }
                return s_Values;
            }
        }

        internal static void Reload() { s_Values = null; }

        /// <summary>
        /// Each Set rewrites the whole JSON file straight away. Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the application quits, and it stores them in a
        /// platform-specific place rather than this file.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            File.WriteAllText(s_File, JsonSerializer.Serialize(Values));
        }

        static bool TryGet(string key, JsonValueKind kind, out JsonElement value)
        {
            return Values.TryGetValue(key, out value) && value.ValueKind == kind;
        }

        public static void SetInt(string key, int value) { Set(key, new object[] { "int", value }); }
        public static void SetFloat(string key, float value) { Set(key, new object[] { "float", value }); }
        public static void SetString(string key, string value) { Set(key, new object[] { "string", value }); }

        static bool Typed(string key, string type, out JsonElement value)
        {
            value = default(JsonElement);
            if (!TryGet(key, JsonValueKind.Array, out var pair) || pair[0].GetString() != type) return false;
            value = pair[1];
            return true;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Typed(key, "int", out var v) ? v.GetInt32() : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Typed(key, "float", out var v) ? v.GetSingle() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Typed(key, "string", out var v) ? v.GetString() : defaultValue; }
    }

    public static class Resources
    {
        /// <summary>
        /// This stub never returns null for a missing asset, except for a TextAsset with no file.
        /// It gives what the host registered or a blank placeholder named after the last part of
        /// the path, whereas Unity returns null when nothing exists at that path.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return (T)AssetStore.Load(path, typeof(T)); }
    }

    /// <summary>
    /// What Resources and Addressables load: TextAssets from the content folder, what the host
    /// registered, else a blank placeholder named after the address.
    /// </summary>
    internal static class AssetStore
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

        internal static void Clear() { s_Cache.Clear(); }

        internal static Object Load(string address, Type type)
        {
            if (Host.Assets.TryGetValue(address, out var registered) && type.IsInstanceOfType(registered)) return registered;
            if (type == typeof(TextAsset))
            {
                var file = Path.Combine(Host.ContentFolder, address);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = address };
                Debug.LogErrorFormat("Asset not found in the content folder. address = {0}", address);
                return null;
            }
            if (s_Cache.TryGetValue((address, type), out var cached)) return cached;
            Object asset;
            var name = address.Split('/').Last();
            if (type == typeof(GameObject))
                asset = new GameObject(name, Host.Prefabs.TryGetValue(address, out var build) ? build : () => new GameObject());
            else if (type == typeof(AudioClip))
                asset = AudioClip.Create(name, AudioClip.PlaceholderFrequency, 1, AudioClip.PlaceholderFrequency, false);
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
            }
            return s_Cache[(address, type)] = asset;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// The size is ignored: the texture holds no pixels and no dimensions, unlike Unity's
        /// Texture2D.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    /// <summary>A blank sprite: only its size is known.</summary>
    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The texture and pivot are ignored, so the sprite keeps only its rect and
            // pixelsPerUnit. Unity's sprite refers to its texture.
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Named by UniRx's list of yield instructions; nothing downloads here.</summary>
    public class WWW : CustomYieldInstruction
    {
        public override bool keepWaiting { get { return false; } }
    }

    /// <summary>A silent clip: only its length is known.</summary>
    public sealed class AudioClip : Object
    {
        internal const int PlaceholderFrequency = 44100;
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays silently: time runs with the frame loop; a non-looping clip stops at its end.</summary>
    public sealed class AudioSource : Behaviour
    {
        float m_Volume = 1f;

        public AudioSource() { Engine.AudioSources.Add(this); }

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get; private set; }
        public float time { get; private set; }

        public void Play()
        {
            time = 0f;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        internal void Advance(float dt)
        {
            if (!isPlaying) return;
            time += dt;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }

    public sealed class AudioListener : Behaviour { }

    /// <summary>Records the triggers set and the states played; the host plays the animations.</summary>
    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public readonly List<string> Triggers = new List<string>();
        public readonly List<string> PlayedStates = new List<string>();

        public void SetTrigger(string name) { Triggers.Add(name); }
        public void Play(string stateName) { PlayedStates.Add(stateName); }
    }

    public sealed class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour { }

    /// <summary>The phone's vibrator; there is none here.</summary>
    public static class Handheld
    {
        public static void Vibrate() { }
    }

    /// <summary>The Android Java bridge: every call is recorded; an object result stands for what it names.</summary>
    public class AndroidJavaObject
    {
        public static readonly List<(string Target, string Method, object[] Args)> Calls = new List<(string, string, object[])>();
        internal readonly string m_Name;

        public AndroidJavaObject(string className, params object[] args) { m_Name = className; }

        public void Call(string methodName, params object[] args) { Calls.Add((m_Name, methodName, args)); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return Result<ReturnType>(m_Name + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public FieldType GetStatic<FieldType>(string fieldName) { return Result<FieldType>(m_Name + "." + fieldName); }

        static T Result<T>(string name)
        {
            // Only an AndroidJavaObject result carries anything: a new object named after the
            // call. Every other return type gives default(T), such as 0, false or null, where
            // Unity returns the value Java produced. The constructor's args are ignored.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
