using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class BridaTorExtensions
{
    private const string ResourcesAssetsPath = "Assets/Resources/";

    /// <summary>
    /// Gives default (null for classes) when the sequence is empty.
    /// </summary>
    public static T GetRandomElement<T>(this IEnumerable<T> source)
    {
        List<T> list = source.ToList();
        return list.Count == 0 ? default(T) : list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Up to count distinct elements, fewer when the sequence is shorter.
    /// </summary>
    public static IEnumerable<T> GetRandomElements<T>(this IEnumerable<T> source, int count)
    {
        List<T> left = source.ToList();
        List<T> picked = new List<T>();
        while (picked.Count < count && left.Count > 0)
        {
            int index = Random.Range(0, left.Count);
            picked.Add(left[index]);
            left.RemoveAt(index);
        }
        return picked;
    }

    public static string SanitizeText(this string text)
    {
        return text.Trim();
    }

    public static string CapitalizeFirsLetter(this string text)
    {
        return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
    }

    public static string RemoveFileExtension(this string path)
    {
        return Path.ChangeExtension(path, null);
    }

    /// <summary>
    /// "Assets/Resources/Images/Events/dead_2.png" gives "Images/Events/dead_2.png", a path
    /// relative to the Resources folder.
    /// </summary>
    public static string RemoveResourcesAssetsPath(string path)
    {
        return path.StartsWith(ResourcesAssetsPath) ? path.Substring(ResourcesAssetsPath.Length) : path;
    }

    public static void SetTransparency(this Image image, float alpha)
    {
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
    }
}
