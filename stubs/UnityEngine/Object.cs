// Stand-in for the Unity engine (not the real engine): Object, with the destroyed-object rule, Destroy, Find and Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // Equals stays reference equality; only the operators follow Unity's rule.
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        /// <summary>A component shares its GameObject's name.</summary>
        public string name
        {
            get => this is Component c ? c.gameObject?.name : objectName;
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object x, Object y) => IsNull(x) ? IsNull(y) : !IsNull(y) && ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>Within a frame the object goes at its end; outside a frame at once.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            // Unity always defers a zero-delay Destroy until after the current Update loop, so the
            // immediate destroy below, taken when neither a frame nor a scene load is running, has
            // no counterpart there.
            if (t > 0) EngineHost.timed.Add((Time.exactTime + t, obj));
            else if (EngineHost.busy > 0) EngineHost.pendingDestroy.Add(obj);
            else DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go: go.Kill(); break;
                case Transform _: Debug.LogError("Destroying the transform component is not allowed."); break;
                case Component c: c.Kill(); break;
                default: obj.destroyed = true; Send(obj, "OnDestroy"); break;
            }
        }

        /// <summary>Keeps a root GameObject (or a component's root GameObject) through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else
                go.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Live(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Live(typeof(T)).Cast<T>().ToArray();

        /// <summary>GameObjects and components on active GameObjects, in creation order.</summary>
        private static IEnumerable<Object> Live(Type type) => EngineHost.objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.Cast<Object>().Prepend(g)).Where(type.IsInstanceOfType);

        public static T Instantiate<T>(T original) where T : Object => (T)Serializer.Clone(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Serializer.Clone(original, parent, worldPositionStays);
        /// <summary>
        /// The rotation argument is ignored in this stub, unlike Unity, which gives the copy that
        /// rotation. Only the world position is set here.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Serializer.Clone(original, parent, true, t => { t.position = position; });

        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Finds a message by name whatever its access, the most derived declaration first.</summary>
        internal static MethodInfo Message(Type type, string message, int argCount = 0)
        {
            var key = (type, message, argCount);
            if (messages.TryGetValue(key, out var method)) return method;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; method == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                method = t.GetMethods(flags).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount);
            return messages[key] = method;
        }

        /// <summary>Sends a message; an exception in it is logged, as Unity does, and the engine goes on.</summary>
        internal static object Send(Object target, string message, params object[] args)
        {
            var method = Message(target.GetType(), message, args.Length);
            try { return method?.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }
#pragma warning restore CS0660, CS0661
}
