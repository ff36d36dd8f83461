// Stand-in for the Unity engine: simulated time, the log, the application's folders, PlayerPrefs,
// JsonUtility (handed on to Newtonsoft.Json), RemoteSettings and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>One simulated frame: 1/30 s, so a run is the same every time.</summary>
        public const float FrameTime = 1f / 30f;

        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        /// <summary>
        /// deltaTime is always one fixed frame scaled by timeScale and never follows wall-clock
        /// time as Unity's does.
        /// </summary>
        public static float deltaTime => FrameTime * timeScale;
        public static float smoothDeltaTime => deltaTime;
        public static float unscaledDeltaTime => FrameTime;
        public static float fixedDeltaTime { get; set; } = FrameTime;
        public static float fixedTime => time;
        /// <summary>
        /// realtimeSinceStartup advances by one FrameTime per simulated frame and ignores
        /// timeScale; Unity counts real seconds.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time;

        internal static void BeginFrame() => frameCount++;

        internal static void EndFrame()
        {
            time += deltaTime;
            unscaledTime += FrameTime;
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    /// <summary>The log: every line goes to standard error.</summary>
    public static class Debug
    {
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write("Log", message);

        public static void Log(object message, Object context) => Write("Log", message);

        public static void LogFormat(string format, params object[] args) => Write("Log", string.Format(format, args));

        public static void LogWarning(object message) => Write("Warning", message);

        public static void LogWarning(object message, Object context) => Write("Warning", message);

        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args));

        public static void LogError(object message) => Write("Error", message);

        public static void LogError(object message, Object context) => Write("Error", message);

        public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args));

        public static void LogException(Exception exception)
        {
            Engine.ExceptionCount++;
            Write("Exception", exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
        }

        public static void LogException(Exception exception, Object context) => LogException(exception);

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write("Assert", "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write("Assert", message);
            }
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        private static void Write(string kind, object message)
        {
            Console.Error.WriteLine("[" + kind + "] " + message);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        English = 10,
        Vietnamese = 39,
        Unknown = 42
    }

    public static class Application
    {
        /// <summary>The save folder: $PERSISTENT_DATA_PATH, else save/ in the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = "save";
                }
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string identifier => "com.game.herobattler";
        public static string version => "1.0";
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        /// <summary>
        /// Setting targetFrameRate changes nothing here: the frame step stays Time.FrameTime.
        /// </summary>
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>The game's servers are stand-ins on this machine, so the network counts as reachable.</summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// OpenURL and Quit only write a log line; Unity opens the link and ends the player.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        public static void Quit() => Debug.Log("Application.Quit");
    }

    /// <summary>Key/value preferences, kept as a JSON file in the save folder.</summary>
    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static JObject Read()
        {
            return File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
        }

        /// <summary>
        /// Each Set reads the whole file and writes it back at once, so values persist without
        /// Save; Unity keeps changes in memory until Save or quit, and Save here does nothing.
        /// </summary>
        private static void Write(string key, JToken value)
        {
            var data = Read();
            data[key] = value;
            File.WriteAllText(FilePath, data.ToString());
        }

        /// <summary>
        /// A key stored with another type is converted by Json.NET here, or throws if it cannot be
        /// converted, where Unity returns the default value.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out var v) ? v.Value<int>() : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) => Read().TryGetValue(key, out var v) ? v.Value<float>() : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Read().TryGetValue(key, out var v) ? v.Value<string>() : defaultValue;

        public static void SetInt(string key, int value) => Write(key, value);

        public static void SetFloat(string key, float value) => Write(key, value);

        public static void SetString(string key, string value) => Write(key, value);

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static void DeleteKey(string key)
        {
            var data = Read();
            data.Remove(key);
            File.WriteAllText(FilePath, data.ToString());
        }

        public static void DeleteAll()
        {
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }

        public static void Save()
        {
        }
    }

    /// <summary>Unity's JSON: the serialized fields of an object (public or [SerializeField]), through Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);

        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, Settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, Settings);

        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (SceneData.IsSerialized(f))
                        {
                            members.Add(f);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }

    /// <summary>Remote config values: a settings file (remote-settings.json) in the save folder. While anyone listens
    /// to Updated, each frame fetches the file, and a change of it raises Updated, as new settings from the server do.</summary>
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        private static UpdatedEventHandler _updated;
        private static string _fetched;

        public static event UpdatedEventHandler Updated
        {
            add
            {
                if (_updated == null)
                {
                    _fetched = ReadText();
                    Engine.FrameUpdate += Fetch;
                }
                _updated += value;
            }
            remove
            {
                _updated -= value;
                if (_updated == null)
                {
                    Engine.FrameUpdate -= Fetch;
                }
            }
        }

        private static string ReadText()
        {
            string path = Path.Combine(Application.persistentDataPath, "remote-settings.json");
            return File.Exists(path) ? File.ReadAllText(path) : "{}";
        }

        private static JObject Read() => JObject.Parse(ReadText());

        private static void Fetch()
        {
            string text = ReadText();
            if (text != _fetched)
            {
                _fetched = text;
                _updated?.Invoke();
            }
        }

        public static string GetString(string key, string defaultValue = "") => Read().TryGetValue(key, out var v) ? v.Value<string>() : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out var v) ? v.Value<int>() : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) => Read().TryGetValue(key, out var v) ? v.Value<float>() : defaultValue;

        public static bool GetBool(string key, bool defaultValue = false) => Read().TryGetValue(key, out var v) ? v.Value<bool>() : defaultValue;

        public static bool HasKey(string key) => Read().ContainsKey(key);

        /// <summary>Reads the settings file again and tells the listeners, as a fetch from the server would.</summary>
        public static void ForceUpdate()
        {
            _fetched = ReadText();
            _updated?.Invoke();
        }
    }

    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute()
        {
        }

        public SpaceAttribute(float height)
        {
        }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public sealed class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute()
        {
        }

        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
            m_Type0 = type;
        }

        public Type m_Type0;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

// The game imports this namespace and calls none of its members.
namespace UnityEngine.Assertions
{
    internal static class Assert
    {
    }
}
