// Stand-in for the Unity engine's events (UnityEngine.Events): UnityEvent with the persistent
// listeners a scene wires (kept by RemoveAllListeners, carried into Instantiate copies) and the
// runtime listeners that scripts add.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        sealed class PersistentCall
        {
            public object target;
            public MethodInfo method;
            public object[] fixedArgs;
        }

        readonly List<PersistentCall> persistent = new List<PersistentCall>();
        protected readonly List<Delegate> runtime = new List<Delegate>();

        public void RemoveAllListeners() => runtime.Clear();

        /// <summary>What the scene wires: kept by RemoveAllListeners and copied by Instantiate.</summary>
        protected void AddPersistent(Delegate call, object[] fixedArgs) =>
            persistent.Add(new PersistentCall { target = call.Target, method = call.Method, fixedArgs = fixedArgs });

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent.Clear();
            foreach (var p in persistent)
                copy.persistent.Add(new PersistentCall
                {
                    target = p.target is Object o && map.TryGetValue(o, out var m) ? m : p.target,
                    method = p.method,
                    fixedArgs = p.fixedArgs?.Select(a => a is Object ao && map.TryGetValue(ao, out var am) ? am : a).ToArray(),
                });
            return copy;
        }

        protected void InvokeAll(object[] args)
        {
            // A persistent call gets only its fixed argument, or none, and never the value passed
            // to Invoke; in Unity, a persistent listener set as dynamic receives that value.
            foreach (var p in persistent.ToList())
            {
                if (p.target is Object o && !o) continue;
                try { p.method.Invoke(p.target, p.fixedArgs); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            foreach (var d in runtime.ToList())
            {
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        public void Invoke() => InvokeAll(new object[0]);
        public void AddPersistentListener(UnityAction call) => AddPersistent(call, null);
        public void AddPersistentListener<A>(UnityAction<A> call, A argument) => AddPersistent(call, new object[] { argument });
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
        public void AddPersistentListener(UnityAction call) => AddPersistent(call, null);
        public void AddPersistentListener<A>(UnityAction<A> call, A argument) => AddPersistent(call, new object[] { argument });
    }
}
