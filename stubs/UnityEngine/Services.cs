/*
 * Stand-in for the engine's services and device-facing parts: Time (simulated, fixed frame step),
 * Debug, Application, Screen, Input and the gyroscope, Camera, audio (plays nothing, prints what
 * starts and stops), Resources, scenes, JsonUtility (handed on to Newtonsoft.Json), WWW/WWWForm
 * (a real HTTP POST), screenshots, particles and renderers. Written from the scripts' calls and
 * the engine's public documentation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// This gives simulated time, the sum of the steps passed to Advance, unlike Unity, which
        /// reports real wall-clock time whatever the frame rate.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        internal static void Advance(float dt) { deltaTime = dt; time += dt; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, string text)
        {
            Console.WriteLine(type == LogType.Log ? "[log] " + text : "[" + type.ToString().ToLowerInvariant() + "] " + text);
        }

        public static void Log(object message) { Write(LogType.Log, "" + message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "" + message); }
        public static void LogError(object message) { Write(LogType.Error, "" + message); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message); }
    }

    public enum SystemLanguage { English = 10, Japanese = 22 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ApplicationSandboxType { Unknown, NotSandboxed, Sandboxed, SandboxBroken }

    public static class Application
    {
        /// <summary>Host settings: the save folder and the device language.</summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
        public static SystemLanguage systemLanguage = (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
        /// <summary>
        /// The value is fixed, unlike Unity, which reports the device's actual connection and can
        /// give NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static ApplicationSandboxType sandboxType { get { return ApplicationSandboxType.NotSandboxed; } }
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// The width and height are fixed, unlike Unity, which gives the size of the actual window
        /// or device screen.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get; internal set; }
    }

    public enum KeyCode { None = 0, Space = 32 }

    public class Gyroscope
    {
        public Quaternion attitude { get; internal set; } = Quaternion.identity;
        public bool enabled { get; set; }
        public float updateInterval { get; set; }
    }

    public static class Input
    {
        internal static bool down, up;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
        /// <summary>
        /// Only button 0 can report a press, so buttons 1 and 2 always give false, unlike Unity,
        /// which tracks the right and middle buttons as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        internal static void EndFrame() { down = up = false; keys.Clear(); }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get { return Engine.LiveObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        float HalfHeight { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float hh = HalfHeight, hw = hh * aspect;
            var local = new Vector3((p.x / Screen.width * 2 - 1) * hw * p.z, (p.y / Screen.height * 2 - 1) * hh * p.z, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hh = HalfHeight, hw = hh * aspect;
            return new Vector3((l.x / (l.z * hw) + 1) / 2 * Screen.width, (l.y / (l.z * hh) + 1) / 2 * Screen.height, l.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        static string Name(AudioClip c) { return c == null ? "(no clip)" : c.name; }

        /// <summary>
        /// The delay argument is ignored and isPlaying turns true at once, unlike Unity, which
        /// starts the clip that many samples later.
        /// </summary>
        public void Play(ulong delay = 0)
        {
            isPlaying = true;
            Console.WriteLine("[audio] play " + Name(clip) + " vol " + volume + (loop ? " loop" : ""));
        }

        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            Console.WriteLine("[audio] se " + Name(c) + " vol " + volume * volumeScale);
        }

        public void Stop()
        {
            if (isPlaying) Console.WriteLine("[audio] stop " + Name(clip));
            isPlaying = false;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.resources.TryGetValue(path, out var o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        /// <summary>
        /// The operation comes back already finished, unlike Unity, where unloading runs
        /// asynchronously over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public static class ScreenCapture
    {
        static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        /// <summary>
        /// The same fixed bytes are written every time, unlike Unity, which saves the frame
        /// actually rendered, at the end of that frame.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), BlankPng);
        }
    }

    public static class JsonUtility
    {
        /// <summary>Public and [SerializeField] fields only; a null string is written as "".</summary>
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly)
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization serialization)
            {
                var p = base.CreateProperty(member, serialization);
                p.Readable = p.Writable = true;
                if (p.PropertyType == typeof(string)) p.ValueProvider = new EmptyForNull(p.ValueProvider);
                return p;
            }
        }

        sealed class EmptyForNull : IValueProvider
        {
            readonly IValueProvider inner;
            public EmptyForNull(IValueProvider inner) { this.inner = inner; }
            public object GetValue(object target) { return inner.GetValue(target) ?? string.Empty; }
            public void SetValue(object target, object value) { inner.SetValue(target, value); }
        }

        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new FieldsOnly() });

        public static string ToJson(object obj)
        {
            var w = new StringWriter();
            serializer.Serialize(w, obj);
            return w.ToString();
        }

        public static T FromJson<T>(string json)
        {
            using (var r = new JsonTextReader(new StringReader(json)))
                return serializer.Deserialize<T>(r);
        }
    }

    public sealed class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();
        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }
        public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
    }

    /// <summary>A real HTTP POST on a background thread (HttpWebRequest honours http_proxy).</summary>
    public sealed class WWW
    {
        volatile bool done;
        public WWW(string url, byte[] postData)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    using (var s = request.GetRequestStream()) s.Write(postData, 0, postData.Length);
                    using (var response = request.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream())) text = reader.ReadToEnd();
                }
                catch (Exception) { text = string.Empty; }
                done = true;
            });
        }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
        public string text { get; private set; }
    }

    public sealed class Sprite : Object { }

    public sealed class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out var v) ? v : Vector2.zero; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material material_;
        public int sortingOrder;
        public Material material { get { return material_ ?? (material_ = new Material()); } set { material_ = value; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>Host setting: how long one cycle lasts.</summary>
        public float duration = 1f;
        public bool looping;
        public float radius = 1f;
        float playedAt = Time.time; // plays on awake, as by default

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public bool loop { get { return ps.looping; } set { ps.looping = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public float radius { get { return ps.radius; } set { ps.radius = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public bool isPlaying { get { return looping || Time.time - playedAt < duration; } }
        public void Play() { playedAt = Time.time; }
        public bool IsAlive() { return isPlaying; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadSceneAsync(sceneName); }
    }
}
