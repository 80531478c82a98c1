// Stand-in for the Unity engine's scene manager (UnityEngine.SceneManagement): scenes are built by
// builders the player registers by name; a load destroys all but DontDestroyOnLoad objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;
        public string name => m_name;
        public bool isLoaded => m_name != null;
        /// <summary>The root objects, active or not, those kept by DontDestroyOnLoad included.</summary>
        public GameObject[] GetRootGameObjects() => Engine.Roots().Select(t => t.gameObject).ToArray();
        public static bool operator ==(Scene a, Scene b) => a.m_name == b.m_name;
        public static bool operator !=(Scene a, Scene b) => a.m_name != b.m_name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => m_name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active;
        static string pending;
        static readonly List<(AsyncOperation op, string name)> loading = new List<(AsyncOperation, string)>();

        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>The player registers each scene's builder under the scene's name.</summary>
        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        public static Scene GetActiveScene() => active;

        static int IndexOf(string name) => scenes.FindIndex(s => s.name == name);

        static bool Check(string name)
        {
            if (IndexOf(name) >= 0) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
            return false;
        }

        public static void LoadScene(string name)
        {
            if (!Check(name)) return;
            if (Engine.inFrame) pending = name; else Load(name);
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            if (!Check(name)) return null;
            var op = new AsyncOperation();
            loading.Add((op, name));
            return op;
        }

        /// <summary>At the end of each frame: async loads make progress, and a due load happens.</summary>
        internal static void Update()
        {
            foreach (var (op, name) in loading.ToList())
            {
                // Each async load gains 0.15 progress a frame, capped at 0.9, and activates once
                // it is at 0.9 with activation allowed, so no sooner than the sixth frame; Unity's
                // progress follows the real loading work instead.
                op.progress = Math.Min(0.9f, op.progress + 0.15f);
                if (op.progress >= 0.9f && op.allowSceneActivation && pending == null)
                {
                    loading.Remove((op, name));
                    Load(name);
                    op.Finish();
                    return;
                }
            }
            if (pending != null) { var n = pending; pending = null; Load(n); }
        }

        static void Load(string name)
        {
            var old = active;
            Engine.UnloadScene();
            active = new Scene { m_name = name };
            Engine.Build(scenes[IndexOf(name)].build);
            activeSceneChanged?.Invoke(old, active);
        }
    }
}
