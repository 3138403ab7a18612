// Stand-in for the Unity engine (not the real engine): GameObject, its components, activation and lookup.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true;
        internal bool keep;

        /// <summary>Naming RectTransform among the components gives the object a RectTransform, as in Unity.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.go = this;
            this.components.Add(transform);
            EngineHost.objects.Add(this);
            foreach (var type in components)
                if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => self;
        /// <summary>
        /// A destroyed object reads as inactive here, where Unity throws a
        /// MissingReferenceException on access to a destroyed GameObject.
        /// </summary>
        public bool activeInHierarchy => !destroyed && self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Refresh();
        }

        /// <summary>Brings every behaviour below here in line with its active/enabled state (Awake, OnEnable, OnDisable).</summary>
        internal void Refresh()
        {
            if (EngineHost.suspend > 0 || destroyed) return;
            RefreshSelf();
            foreach (var child in transform.children.ToArray()) child.gameObject.Refresh();
        }

        internal void RefreshSelf()
        {
            foreach (var c in components.ToArray()) (c as MonoBehaviour)?.Refresh();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return transform as RectTransform ?? ToRect();
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            (c as MonoBehaviour)?.Refresh();
            return c;
        }

        /// <summary>Swaps the plain Transform for a RectTransform, keeping place, parent and children.</summary>
        private RectTransform ToRect()
        {
            var old = transform;
            var rect = new RectTransform { go = this, localPosition = old.localPosition, localScale = old.localScale };
            rect.parentT = old.parentT;
            rect.children.AddRange(old.children);
            foreach (var child in old.children) child.parentT = rect;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rect;
            components[0] = transform = rect;
            old.destroyed = true;
            return rect;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>This object and its descendants, depth first; inactive ones only when asked for.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>The first active object with that name.</summary>
        public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        /// <summary>Components first (children before parents), then the object itself.</summary>
        internal void Kill()
        {
            foreach (var child in transform.children.ToArray()) child.gameObject.Kill();
            foreach (var c in components.ToArray()) if (c != transform) c.Kill();
            destroyed = transform.destroyed = true;
            transform.parentT?.children.Remove(transform);
            EngineHost.objects.Remove(this);
        }
    }
}
