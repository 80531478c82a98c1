// Stand-in for the Unity engine's serializer rules: which fields are serialized, that they are
// never null once an object is made, and how Instantiate copies them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Type[] stops = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(object), typeof(ValueType) };

        internal static bool IsEngineType(Type t) => t.Assembly == engine;

        public static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsNotSerialized &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);

        public static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Jagged arrays and nested lists count as serializable here, unlike Unity, which does
            // not serialize a container of containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (IsEngineType(t) && t.IsValueType) return true;
            return t.IsSerializable && !(t.IsGenericType && typeof(IDictionary).IsAssignableFrom(t)) && t.Namespace?.StartsWith("System") != true;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && !stops.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields)) yield return f;
        }

        /// <summary>Serialized fields that are null get an empty value, as the engine's serializer gives them.</summary>
        public static void InitFields(object obj, int depth = 0)
        {
            // Nested objects below the eighth level are left as they are, a shallower cut than the
            // serialization depth limit of 10 that Unity warns about.
            if (depth > 7) return;
            foreach (var f in AllFields(obj.GetType()))
            {
                if (IsEngineType(f.DeclaringType) || !IsSerialized(f) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var t = f.FieldType;
                var v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(t);
                    else continue;
                    f.SetValue(obj, v);
                }
                if (!t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray && !IsEngineType(t) && !(v is IList))
                {
                    InitFields(v, depth + 1);
                    if (t.IsValueType) f.SetValue(obj, v);
                }
            }
        }

        /// <summary>Copies what Instantiate copies: a script's serialized fields, an engine object's whole
        /// state; references into the copied tree point at the copies.</summary>
        public static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb && dst is Behaviour db) db.enabled = sb.enabled;
            foreach (var f in AllFields(src.GetType()))
            {
                bool engineOwned = IsEngineType(f.DeclaringType);
                if (f.IsStatic || f.IsLiteral || (!engineOwned && !IsSerialized(f))) continue;
                f.SetValue(dst, Clone(f.GetValue(src), map, engineOwned));
            }
        }

        static object Clone(object v, Dictionary<Object, Object> map, bool engineOwned)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string _: return v;
                case UnityEventBase e: return e.CloneFor(map);
                case Delegate _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Clone(a.GetValue(i), map, engineOwned), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(Clone(x, map, engineOwned));
                    return list;
                case IDictionary d:
                    var dict = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry x in d) dict[x.Key] = Clone(x.Value, map, engineOwned);
                    return dict;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || IsEngineType(t) || t.Namespace?.StartsWith("System") == true) return v;
            if (!t.IsSerializable) return v;
            object c = t.IsValueType ? v : Activator.CreateInstance(t, true);
            foreach (var f in AllFields(t))
                if (!f.IsStatic && (engineOwned || IsSerialized(f))) f.SetValue(c, Clone(f.GetValue(v), map, engineOwned));
            return c;
        }
    }
}
