// Stand-in for the Unity engine (not the real engine): the copying part of Unity's serializer that Instantiate uses.
#pragma warning disable SYSLIB0050 // the [Serializable] and [NonSerialized] flags are what Unity reads
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies as Unity's serializer does: new objects (field initialisers run), then the serialised fields
    /// (public or [SerializeField], not [NonSerialized], readonly, static, delegates or unsupported types);
    /// [Serializable] values, arrays and lists deeply (a null list or array as an empty one); Objects inside the copy remapped, others kept.
    /// </summary>
    internal static class Serializer
    {
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place = null)
        {
            var map = new Dictionary<Object, Object>();
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                (copy as ScriptableObject)?.Wake();
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            GameObject root;
            EngineHost.suspend++;
            try
            {
                root = Tree(source, map, pairs);
                root.name = source.name + "(Clone)";
                foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);
                if (parent == null || worldPositionStays) root.transform.localPosition = source.transform.position;
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
                place?.Invoke(root.transform);
            }
            finally { EngineHost.suspend--; }
            if (EngineHost.suspend == 0) root.Refresh();
            return map[original];
        }

        private static GameObject Tree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            Transform a = source.transform;
            var go = new GameObject(source.name, a is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.self = source.self;
            Transform b = go.transform;
            b.localPosition = a.localPosition;
            b.localScale = a.localScale;
            if (a is RectTransform ra) ((RectTransform)b).anchoredPosition = ra.anchoredPosition;
            map[source] = go;
            map[a] = b;
            foreach (var c in source.components)
            {
                if (c == a) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in a.children) Tree(child.gameObject, map, pairs).transform.SetParent(b, false);
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            (from as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (var f in Fields(to.GetType())) f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
            (to as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null && (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                value = type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type); // Unity gives a null list or array an empty one
            // A null field of a [Serializable] class stays null here, unlike Unity, which fills it
            // with a new instance.
            if (value == null || type.IsPrimitive || type.IsEnum || value is string) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is IList list && (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var copy = type.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < list.Count; i++)
                {
                    var e = Copy(list[i], element, map, depth);
                    if (type.IsArray) copy[i] = e; else copy.Add(e);
                }
                return copy;
            }
            if (depth >= 10) return null; // Unity's depth limit for nested serialised classes
            var n = New(type);
            CopyFields(value, n, map, depth + 1);
            return n;
        }

        private static object New(Type type) => type.IsValueType || type.GetConstructor(
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);

        private static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType, false))
                        list.Add(f);
            return fields[type] = list.ToArray();
        }

        private static bool Serializable(Type t, bool element)
        {
            if (t.IsArray) return !element && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), true);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !element && Serializable(t.GetGenericArguments()[0], true);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && !t.ContainsGenericParameters
                   && (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly;
        }
    }
}
