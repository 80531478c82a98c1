// Stand-in for the Unity engine's player loop: the list of live objects, the life cycle (Awake,
// OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy), messages, coroutines,
// Invoke, Destroy and Instantiate. The player drives it one frame at a time with Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static int assetMode;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Stack<List<MonoBehaviour>> building = new Stack<List<MonoBehaviour>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour b, string name, float time, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        internal static bool inFrame;
        public static bool quitRequested;

        /// <summary>Objects made inside this call are assets (prefabs): outside the scene, no life cycle.</summary>
        public static T MakeAsset<T>(Func<T> make)
        {
            assetMode++;
            try { return make(); } finally { assetMode--; }
        }

        /// <summary>Objects made inside this call are built whole, then get Awake and OnEnable in order.</summary>
        public static void Build(Action build)
        {
            building.Push(new List<MonoBehaviour>());
            List<MonoBehaviour> made;
            try { build(); }
            finally { made = building.Pop(); }
            foreach (var b in made)
                if (!b.destroyed && b.gameObject.activeInHierarchy && b.gameObject.InScene) Activate(b);
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && g.InScene).ToList();
        internal static List<Transform> Roots() => SceneObjects().Where(g => g.transform.parent == null).Select(g => g.transform).ToList();
        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform.children.ToList())
                foreach (var g in Subtree(c.gameObject)) yield return g;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(go.transform)) return go.transform;
                var old = go.transform;
                var rt = new RectTransform { m_gameObject = go };
                rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
                rt.m_parent = old.m_parent; rt.children = old.children;
                if (old.m_parent != null) old.m_parent.children[old.m_parent.children.IndexOf(old)] = rt;
                foreach (var c in rt.children) c.m_parent = rt;
                go.components[0] = rt;
                go.SetTransform(rt);
                return rt;
            }
            var comp = Create(go, type);
            if (comp is MonoBehaviour mb && go.InScene)
            {
                if (building.Count > 0) building.Peek().Add(mb);
                else if (go.activeInHierarchy) Activate(mb);
            }
            return comp;
        }

        static Component Create(GameObject go, Type type)
        {
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.m_gameObject = go;
            Serialization.InitFields(comp);
            go.components.Add(comp);
            comp.OnAdded();
            if (comp is MonoBehaviour mb) behaviours.Add(mb);
            return comp;
        }

        // ---------- life cycle ----------

        static void Activate(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; CallMessage(b, "Awake"); }
            if (b.enabled && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                CallMessage(b, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour b, bool stopCoroutines)
        {
            if (b.onEnableCalled) { b.onEnableCalled = false; CallMessage(b, "OnDisable"); }
            if (stopCoroutines) StopAllCoroutines(b);
        }

        internal static List<(GameObject, bool)> ActiveStates(GameObject go) => Subtree(go).Select(g => (g, g.activeInHierarchy)).ToList();

        internal static void ActivationChanged(GameObject go, List<(GameObject, bool)> before)
        {
            if (!go.InScene || building.Count > 0) return;
            foreach (var (g, was) in before)
            {
                bool now = g.activeInHierarchy;
                if (was == now) continue;
                foreach (var c in g.components.ToList())
                {
                    if (!(c is MonoBehaviour b) || b.destroyed) continue;
                    if (now) Activate(b); else Deactivate(b, true);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject == null || !b.gameObject.InScene || !b.gameObject.activeInHierarchy || building.Count > 0) return;
            if (b.enabled) Activate(mb); else Deactivate(mb, false);
        }

        // ---------- destroying ----------

        internal static void Destroy(Object obj)
        {
            if (obj is null) return;
            // Called outside Step, this destroys at once, as DestroyImmediate would, whereas
            // Unity's Destroy always waits until after the current Update loop.
            if (!inFrame) DestroyNow(obj);
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = Subtree(go).ToList();
                foreach (var g in all)
                    foreach (var c in g.components.ToList()) if (c is MonoBehaviour b) Deactivate(b, true);
                // Every OnDestroy runs while the other components are still there, as in Unity.
                foreach (var g in all)
                    foreach (var c in g.components.ToList()) if (c is MonoBehaviour b && b.awoken && !b.destroyed) CallMessage(b, "OnDestroy");
                foreach (var g in all)
                    foreach (var c in g.components.ToList()) DestroyComponent(c, false);
                go.transform.m_parent?.children.Remove(go.transform);
                foreach (var g in all) { g.destroyed = true; objects.Remove(g); }
            }
            else if (obj is Component c)
            {
                // Here a Transform takes its whole GameObject down with it, whereas Unity refuses
                // to destroy a Transform and only logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour b) Deactivate(b, true);
                DestroyComponent(c, true);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool callOnDestroy)
        {
            if (c is MonoBehaviour b)
            {
                if (b.awoken && callOnDestroy) CallMessage(b, "OnDestroy");
                behaviours.Remove(b);
                CancelInvoke(b, null);
            }
            c.destroyed = true;
            Physics2D.Forget(c);
        }

        // ---------- scenes ----------

        internal static void UnloadScene()
        {
            foreach (var root in Roots().Where(t => !t.gameObject.dontDestroyOnLoad).ToList()) DestroyNow(root.gameObject);
        }

        // ---------- messages ----------

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())));
            return methodCache[(type, name)] = list.ToArray();
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters) =>
            Methods(type, name).FirstOrDefault(m => m.GetParameters().Length == parameters);

        static MethodInfo FindReceiver(Type type, string name, object value, bool hasValue)
        {
            var ms = Methods(type, name);
            if (hasValue)
            {
                var one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 &&
                    (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
                if (one != null) return one;
            }
            return ms.FirstOrDefault(m => m.GetParameters().Length == 0)
                ?? ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].IsOptional);
        }

        /// <summary>Calls a message method by name, if the object has one; exceptions are logged as Unity does.</summary>
        internal static void CallMessage(object target, string name)
        {
            var m = FindMethod(target.GetType(), name, 0);
            if (m != null) Invoke(target, m, null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            if (args != null && args.Length < ps.Length)
                args = args.Concat(ps.Skip(args.Length).Select(p => p.DefaultValue)).ToArray();
            else if (args == null && ps.Length > 0)
                args = ps.Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return null;
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            if (go.activeInHierarchy)
            {
                foreach (var c in go.components.ToList())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    var m = FindReceiver(c.GetType(), name, value, hasValue);
                    if (m == null) continue;
                    received = true;
                    Invoke(c, m, m.GetParameters().Length == 1 && hasValue ? new[] { value } : null);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static void CallAll(string name)
        {
            foreach (var b in behaviours.ToList())
            {
                if (!b.isActiveAndEnabled || !b.awoken) continue;
                if (name == "Update" || name == "FixedUpdate") RunStart(b);
                if (!b.isActiveAndEnabled) continue;
                var m = FindMethod(b.GetType(), name, 0);
                if (m != null) Invoke(b, m, null);
            }
        }

        static void RunStart(MonoBehaviour b)
        {
            if (b.started || !b.isActiveAndEnabled || !b.awoken) return;
            b.started = true;
            CallMessage(b, "Start");
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitUntil = -1;
            co.endOfFrame = false;
            co.waitingOn = null;
            co.lastFrame = Time.frameCount;
            while (co.stack.Count > 0 && !co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; break; }
                if (!more) { co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case null: return;
                    case WaitForSeconds w: co.waitUntil = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: co.endOfFrame = true; return;
                    case Coroutine c: if (c.done) continue; co.waitingOn = c; return;
                    case AsyncOperation op: if (op.isDone) continue; co.waitingOn = op; return;
                    case IEnumerator e: co.stack.Push(e); continue;
                    default: return;
                }
            }
            co.done = true;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) return false;
            if (co.endOfFrame) return endOfFrame;
            if (endOfFrame || co.lastFrame >= Time.frameCount) return false;
            if (co.waitUntil >= 0) return Time.time >= co.waitUntil;
            switch (co.waitingOn)
            {
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
            }
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
                if (Ready(co, endOfFrame)) Advance(co);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co) { if (co != null && co.owner == owner) co.done = true; }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines) if (co.owner == owner && co.routine == routine) co.done = true;
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (co.owner == owner) co.done = true;
        }

        // ---------- Invoke ----------

        internal static void Invoke(MonoBehaviour b, string name, float time, float repeat) => invokes.Add((b, name, Time.time + time, repeat));
        internal static void CancelInvoke(MonoBehaviour b, string name) => invokes.RemoveAll(i => i.b == (object)b && (name == null || i.name == name));

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (!invokes.Contains(inv) || Time.time < inv.time) continue;
                invokes.Remove(inv);
                if (inv.b.destroyed) continue;
                if (inv.repeat > 0) invokes.Add((inv.b, inv.name, inv.time + inv.repeat, inv.repeat));
                var m = FindMethod(inv.b.GetType(), inv.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.b.GetType().Name + "." + inv.name + " couldn't be called.");
                else Invoke(inv.b, m, null);
            }
        }

        // ---------- Instantiate ----------

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            Build(() =>
            {
                root = CopyTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform && !(c is RectTransform)))
                        Serialization.CopyFields(c, (Component)pair.Value, map);
                if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
                if (parent != null) root.transform.SetParent(parent, position.HasValue || worldPositionStays);
            });
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            map[src] = go;
            map[src.transform] = go.transform;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_active = src.m_active;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = Create(go, c.GetType());
                if (copy is MonoBehaviour mb && go.InScene && building.Count > 0) building.Peek().Add(mb);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cg = CopyTree(child.gameObject, map);
                cg.transform.m_parent = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        // ---------- the frame ----------

        /// <summary>Runs one frame of 1/60 s: starts, fixed steps with physics, input events,
        /// Update, Invoke, coroutines, LateUpdate, end of frame, destroys and scene loads.</summary>
        public static void Step()
        {
            inFrame = true;
            Time.BeginFrame();
            Input.BeginFrame();
            foreach (var b in behaviours.ToList()) RunStart(b);
            Time.fixedAccumulator += Time.deltaTime;
            // This loop runs as many fixed steps as the accumulated time allows in one frame,
            // whereas Unity caps the time fed to fixed steps at Time.maximumDeltaTime.
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            EventSystems.EventSystem.ProcessPointer();
            Input.DispatchMouseEvents();
            CallAll("Update");
            RunInvokes();
            RunCoroutines(false);
            // Scripts made during this frame start before LateUpdate and the end of the frame.
            foreach (var b in behaviours.ToList()) RunStart(b);
            CallAll("LateUpdate");
            foreach (var b in behaviours.ToList()) RunStart(b);
            RunCoroutines(true);
            // Pending destroys run after the end-of-frame coroutines, so those coroutines still
            // see the objects; in Unity, destruction is done before rendering, and
            // WaitForEndOfFrame resumes after rendering.
            foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            SceneManager.Update();
            Input.EndFrame();
            inFrame = false;
        }
    }
}
