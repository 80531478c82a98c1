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
        public static int frameCount { get; private set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : m_deltaTime;
        internal static float fixedAccumulator;
        internal static bool inFixedStep;

        /// <summary>
        /// Each frame advances by a fixed 1/60 s, scaled by timeScale, unlike Unity, where
        /// deltaTime is the measured length of the last frame.
        /// </summary>
        internal static void BeginFrame()
        {
            frameCount++;
            unscaledTime += frameStep;
            m_deltaTime = frameStep * timeScale;
            time += m_deltaTime;
        }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the player prints them.</summary>
        public static Action<string> output = Console.WriteLine;
        static string Text(object m) => m is Object o && !o ? "Null" : m?.ToString() ?? "Null";
        public static void Log(object message) => output(Text(message));
        public static void LogError(object message) => output("Error: " + Text(message));
        public static void LogException(Exception e)
        {
            output(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }
    }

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
        public static string version = "1.0";
        public static void Quit() { Engine.quitRequested = true; }
        /// <summary>
        /// Only prints a line, unlike Unity, which opens the URL with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.output("OpenURL " + url);
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    /// <summary>
    /// Fixed, writable values here, where Unity reports the real display's size and dpi.
    /// </summary>
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 160;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class GUIUtility
    {
        /// <summary>
        /// A plain string here, not the system clipboard as in Unity.
        /// </summary>
        public static string systemCopyBuffer = "";
    }

    public class TouchScreenKeyboard
    {
        public static bool visible => false;
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Finish() { progress = 1f; isDone = true; }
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
            foreach (var ext in new[] { ".json", ".txt", ".png" })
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
                else if (ext != ".png" && type.IsAssignableFrom(typeof(TextAsset)))
                    asset = new TextAsset(File.ReadAllBytes(file));
                if (asset == null) continue;
                asset.name = Path.GetFileName(path);
                return asset;
            }
            return null;
        }
        /// <summary>
        /// The request is already done on return, where in Unity the load can take frames to
        /// finish.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var r = new ResourceRequest { m_asset = Load(path, typeof(T)) };
            r.Finish();
            return r;
        }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes => data;
    }
}
