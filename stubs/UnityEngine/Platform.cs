// Stand-in for the rest of the Unity API that the game's scripts call: Time, Debug, Application,
// SystemInfo, Input, PlayerPrefs (kept in a file), Resources and TextAsset, JsonUtility, WWW,
// audio, textures, particles, yield instructions and inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 30f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        private static string dataPath;

        public static int targetFrameRate = -1;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string productName = "ChatGame";
        public static string version = "1.0";

        /// <summary>The save folder: the GAME_SAVE_DIR environment variable, else save/ under the
        /// working directory. The host and tests may set it.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = dataPath ?? Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(path);
                return path;
            }
            set { dataPath = value; }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in device"; } }
    }

    public static class Input
    {
        /// <summary>Set by the host while a tap is handled; cleared at the end of the next frame.</summary>
        public static bool touching;

        public static bool GetMouseButton(int button) { return button == 0 && touching; }
    }

    /// <summary>Kept as JSON in PlayerPrefs.json under Application.persistentDataPath; Save writes
    /// the file, and a new run reads it back.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> data;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, string> Data
        {
            get
            {
                if (data == null)
                {
                    data = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return data;
            }
        }

        /// <summary>Forgets what is in memory, so the next read comes from the file.</summary>
        public static void Reload() { data = null; }

        private static string Get(string key, string type)
        {
            return Data.TryGetValue(key, out string value) && value.StartsWith(type) ? value.Substring(type.Length) : null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value = Get(key, "i:");
            return value == null ? defaultValue : int.Parse(value);
        }

        public static void SetInt(string key, int value) { Data[key] = "i:" + value; }

        public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }

        public static void SetString(string key, string value) { Data[key] = "s:" + value; }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }

        public static void DeleteKey(string key) { Data.Remove(key); }

        public static void DeleteAll() { Data.Clear(); }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    /// <summary>Reads the game's Resources folder, copied beside the program when it builds.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string extension in new[] { ".json", ".txt" })
            {
                if (File.Exists(file + extension)) return new TextAsset(File.ReadAllText(file + extension)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    /// <summary>Fills the public fields of T; an array missing from the JSON stays null.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    /// <summary>Reads a local file; yielding it waits one frame.</summary>
    public class WWW
    {
        public WWW(string url) { bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url); }
        public byte[] bytes { get; private set; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>Nothing is heard: what plays is printed.</summary>
    public class AudioSource : Behaviour
    {
        public bool mute;
        public AudioClip clip;

        public void Play()
        {
            Console.WriteLine("[" + name + "] plays " + (clip == null ? "nothing" : clip.name) + (mute ? " (muted)" : ""));
        }

        public void Pause() { }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (!mute) Console.WriteLine("[" + name + "] " + (oneShot == null ? "nothing" : oneShot.name));
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class ParticleSystem : Component
    {
        public void Emit(int count) { }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute
    {
        public MultilineAttribute() { }
        public MultilineAttribute(int lines) { }
    }
}

namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}
