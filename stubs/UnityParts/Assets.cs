// Stand-in for the Unity engine's asset types (not the real engine): Sprite, AudioClip, Texture, Material, Font, TextAsset, animator controllers, SortingLayer; they keep state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Sprite : Object { }

    public sealed class AudioClip : Object { }

    public enum FilterMode { Point, Bilinear }

    public class Texture : Object
    {
        [SerializeField] private FilterMode m_FilterMode = FilterMode.Bilinear;
        public FilterMode filterMode { get => m_FilterMode; set => m_FilterMode = value; }
    }

    public class Material : Object
    {
        [SerializeField] private Texture m_MainTexture;
        /// <summary>
        /// Not serialised, so a Material copied by Instantiate loses its SetColor values, which a
        /// copy made by Unity keeps.
        /// </summary>
        [NonSerialized] private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture { get => m_MainTexture; set => m_MainTexture = value; }
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public sealed class Font : Object
    {
        [SerializeField] private Material m_Material;
        public Material material { get => m_Material; set => m_Material = value; }
    }

    public class TextAsset : Object
    {
        [SerializeField] private string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text => m_Text;
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController { }

    public struct SortingLayer
    {
        private static readonly List<string> names = new List<string> { "Default" };

        /// <summary>Gives each layer name a stable id (0 for "Default").</summary>
        public static int NameToID(string name)
        {
            int i = names.IndexOf(name);
            // An unknown name becomes a new layer with the next index here; Unity adds no sorting
            // layer at runtime.
            if (i < 0) { names.Add(name); i = names.Count - 1; }
            return i;
        }
    }
}
