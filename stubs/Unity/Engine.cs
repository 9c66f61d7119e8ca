// Stand-in for UnityEngine's plain types and services (maths, time, logging, the application,
// screen, quality levels, PlayerPrefs, Resources, JsonUtility, input, 2D physics, camera, canvas,
// audio, attributes): not Unity, only what the scripts call, behaving plainly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// This stub prints only the exception's type and message, unlike Unity, which also logs
        /// the stack trace.
        /// </summary>
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
    }

    public static class Application
    {
        internal static string dataFolder;
        public static string persistentDataPath => dataFolder ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".program-data");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Always "1.0.0" in this stub, whereas Unity gives the version set in the project.
        /// </summary>
        public static string version => "1.0.0";
        /// <summary>
        /// Always false here, even where Unity would report a mobile player.
        /// </summary>
        public static bool isMobilePlatform => false;
        /// <summary>
        /// This stub only prints the address, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void Quit() => Host.Quit = true;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        /// <summary>
        /// The fullscreen argument is ignored here; Unity applies it.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Six fixed names here, whereas Unity returns the quality levels set in the project.
        /// </summary>
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        // As in a Unity player, the chosen level is kept from one start to the next.
        public static int GetQualityLevel() => PlayerPrefs.HasKey("UnityGraphicsQuality") ? int.Parse(PlayerPrefs.GetString("UnityGraphicsQuality")) : 3;
        public static void SetQualityLevel(int index) => PlayerPrefs.SetString("UnityGraphicsQuality", index.ToString());
    }

    /// <summary>Kept as JSON in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static string loadedFrom;
        private static Dictionary<string, string> prefs;
        private static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (loadedFrom != file)
                {
                    loadedFrom = file;
                    prefs = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static string GetString(string key) => Prefs.TryGetValue(key, out var value) ? value : "";
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            // Each change is written to disk at once, while Unity writes PlayerPrefs on Save or
            // when the application quits.
            Save();
        }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonConvert.SerializeObject(Prefs));
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Material : Object
    {
    }

    /// <summary>Assets from the Resources folders beside the build: a TextAsset is the file's text,
    /// any other asset a blank placeholder.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null)
                return null;
            var asset = typeof(T) == typeof(TextAsset) ? new TextAsset(File.ReadAllText(file)) as T : (T)Activator.CreateInstance(typeof(T));
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }
    }

    /// <summary>Public fields only, as Unity serializes them.</summary>
    public static class JsonUtility
    {
        private class PublicFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type) =>
                type.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
        }

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new PublicFields(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
    }

    public static class Input
    {
        public static Vector3 mousePosition => Host.Pointer;
        public static bool GetMouseButtonDown(int button) => Host.pressed;
        public static bool GetMouseButtonUp(int button) => Host.released;
    }

    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public static class Physics2D
    {
        /// <summary>
        /// This stub tests only box colliders, by their size around the object's position, ignoring
        /// offset, rotation and scale. Unity tests every collider shape.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point) =>
            Host.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<BoxCollider2D>().LastOrDefault(c =>
                Math.Abs(point.x - c.transform.position.x) <= c.size.x / 2 && Math.Abs(point.y - c.transform.position.y) <= c.size.y / 2);
    }

    /// <summary>Screen and world are one to one.</summary>
    public class Camera : Component
    {
        public float aspect = 16f / 9;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace
    }

    public class Canvas : Component
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public string sortingLayerName;
        public int sortingOrder;
    }

    public struct SortingLayer
    {
        public string name;
        public static SortingLayer[] layers => new[] { new SortingLayer { name = "Default" } };
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Stands in for the sound device: it prints what plays and at what volume.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public void Play() => Console.WriteLine("Audio: playing " + clip.name + " at volume " + volume);
        public void Stop() => Console.WriteLine("Audio: stopped " + clip.name);
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored: Unity adds the required component, this stub does not.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad, BeforeSceneLoad
    }

    /// <summary>The host calls these methods before it loads the first scene.</summary>
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        /// <summary>
        /// The load type is ignored here, unlike Unity, which runs AfterSceneLoad methods after the
        /// first scene has loaded.
        /// </summary>
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType = RuntimeInitializeLoadType.AfterSceneLoad) { }
    }
}
