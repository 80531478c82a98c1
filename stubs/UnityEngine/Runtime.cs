// Stand-in for the Unity engine's runtime services: Time (simulated, 1/60 s a frame), Debug (one
// printed line a call), Application, Screen, GUIUtility, TouchScreenKeyboard and Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public const float frameStep = 1f / 60f;
        static float m_deltaTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; private set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : m_deltaTime;
        public static float smoothDeltaTime => m_deltaTime;
        internal static float fixedAccumulator, levelLoadTime;
        internal static bool inFixedStep;

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = frameStep;
            unscaledTime += frameStep;
            m_deltaTime = frameStep * timeScale;
            time += m_deltaTime;
        }
        internal static void FixedStepDone() => fixedTime += fixedDeltaTime;
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the player prints them.</summary>
        public static Action<string> output = Console.WriteLine;
        static string Text(object m) => m is Object o && !o ? "Null" : m?.ToString() ?? "Null";
        public static void Log(object message) => output(Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => output("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => output("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e)
        {
            output(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }
        public static void DrawLine(Vector3 a, Vector3 b, Color c = default, float duration = 0) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c = default, float duration = 0) { }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static bool isDebugBuild => false;
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, Android, IPhonePlayer, WebGLPlayer, WindowsEditor, OSXEditor, LinuxEditor }

    public static class Application
    {
        /// <summary>The folder of saved data: the environment variable GAME_DATA_PATH, else a folder in the user's data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string version = "1.0";
        public static string productName = "Game";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => false;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate = 60;
        public static void Quit() { Engine.quitRequested = true; }
        public static void OpenURL(string url) => Debug.output("OpenURL " + url);
    }

    public enum SleepTimeout { NeverSleep = -1, SystemSetting = -2 }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 160;
        public static int sleepTimeout = (int)SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool fullScreen;
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer = "";
    }

    public class TouchScreenKeyboard
    {
        public static bool visible => false;
        public static bool isSupported => false;
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Finish() { progress = 1f; isDone = true; completed?.Invoke(this); }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset => m_asset;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>The player registers its prefabs and assets at the paths the scripts ask for.</summary>
        public static void Register(string path, Object asset) => registered[path] = asset;

        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var o) && type.IsInstanceOfType(o)) return o;
            if (registered.TryGetValue(path, out var go) && go is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            foreach (var ext in new[] { ".json", ".txt", ".png", ".bytes" })
            {
                var file = Path.Combine(folder, path + ext);
                if (!File.Exists(file)) continue;
                Object asset = null;
                if (ext == ".png" && type.IsAssignableFrom(typeof(Texture2D)))
                {
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(file));
                    asset = tex;
                }
                else if (ext == ".png" && type == typeof(Sprite))
                {
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(file));
                    asset = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
                else if (ext != ".png" && type.IsAssignableFrom(typeof(TextAsset)))
                    asset = new TextAsset(File.ReadAllBytes(file));
                if (asset == null) continue;
                asset.name = Path.GetFileName(path);
                return asset;
            }
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (var kv in registered)
                if (kv.Key.StartsWith(path.TrimEnd('/') + "/") && kv.Value is T t) list.Add(t);
            return list.ToArray();
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_asset = Load(path, type) };
            r.Finish();
            return r;
        }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
        public static void UnloadAsset(Object o) { }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] data) { this.data = data; }
        public string text => System.Text.Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }
}
