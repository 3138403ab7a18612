using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Helpers that stand in for scene files: objects are made inactive, their serialised fields set,
/// then Activate() wakes them in creation order, as Unity does when it loads a scene.
/// Prefabs: a prefab is an object that src Instantiate()s and Instantiate copies the active state.
/// Where src SetActive(true)s the copy itself, the prefab root is made with active: false; where it
/// does not, the prefab root is made active but parked under an inactive holder object
/// (Obj("prefabs", null, false)), so the original never wakes and its copies do. Click handlers added
/// with AddListener are runtime listeners, which Instantiate does not copy.
/// </summary>
public static class Kit
{
    private static readonly List<KeyValuePair<GameObject, bool>> made = new List<KeyValuePair<GameObject, bool>>();

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        made.Add(new KeyValuePair<GameObject, bool>(go, active));
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(Obj(name, parent));
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent)
    {
        return Add<Image>(Obj(name, parent));
    }

    public static Button Button(string name, Transform parent, UnityAction onClick = null, string label = null)
    {
        var go = Obj(name, parent);
        Add<Image>(go);
        var button = Add<Button>(go);
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (label != null)
        {
            Text(name + "Label", go.transform, label);
        }
        return button;
    }

    /// <summary>Makes the object an overlay that catches the pointer over those objects, or over all when none is named.</summary>
    public static void Cover(GameObject go, params string[] over)
    {
        Add<Cover>(go).Over = over;
    }

    /// <summary>Sets a serialised field (or property) by name, private ones of base classes too.</summary>
    public static void Set(object target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var f = type.GetField(field, flags);
            if (f != null)
            {
                f.SetValue(target, Convert(value, f.FieldType));
                return;
            }
            var p = type.GetProperty(field, flags);
            if (p != null && p.CanWrite)
            {
                p.SetValue(target, Convert(value, p.PropertyType));
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Wakes every object made since the last call whose wanted state is active.</summary>
    public static void Activate()
    {
        var list = made.ToArray();
        made.Clear();
        foreach (var pair in list)
        {
            if (pair.Value && pair.Key != null)
            {
                pair.Key.SetActive(true);
            }
        }
    }

    private static object Convert(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value) || !(value is IEnumerable items) || value is string)
        {
            return value;
        }
        var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
        var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
        foreach (var item in items)
        {
            list.Add(item);
        }
        if (!type.IsArray)
        {
            return list;
        }
        var array = Array.CreateInstance(element, list.Count);
        list.CopyTo(array, 0);
        return array;
    }
}

/// <summary>
/// An overlay that catches the pointer while it is active, as a raycast target above what it covers:
/// the buttons below the objects named in Over (a copy matched without "(Clone)"), or below anything
/// when Over is empty, are neither listed, clicked nor hovered; the overlay's own buttons are.
/// </summary>
public class Cover : MonoBehaviour
{
    public string[] Over = new string[0];

    public static bool Covered(Transform t)
    {
        return FindObjectsOfType<Cover>().Any(c => !Below(t, x => x == c.transform) && (c.Over.Length == 0 || Below(t, x => c.Over.Contains(x.name.Replace("(Clone)", "")))));
    }

    private static bool Below(Transform t, Func<Transform, bool> which)
    {
        for (; t != null; t = t.parent)
        {
            if (which(t))
            {
                return true;
            }
        }
        return false;
    }
}
