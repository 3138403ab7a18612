// Stand-in for the Unity engine (not the real engine): Transform and RectTransform (hierarchy and plain stored placement).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Position is the parents' positions plus the local one; scale is only stored.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }

        public Transform parent
        {
            get => parentT;
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            parentT?.children.Remove(this);
            parentT = parent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
            gameObject.Refresh();
        }

        public void SetAsFirstSibling()
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(0, this);
        }

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
                if ((t = t?.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        /// <summary>Walks a copy of the children, so the loop may reparent or destroy them.</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }
}
