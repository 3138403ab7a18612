// Stand-in for the Unity engine's plain components (not the real engine): Renderer, TextMesh, Animator, AudioSource, AudioListener, Canvas, CanvasGroup; they keep state, nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        /// <summary>
        /// Gives the stored Material itself, so an edit reaches every renderer sharing it; Unity's
        /// material getter first gives the renderer its own copy of the shared material.
        /// </summary>
        public Material material { get => m_Material; set => m_Material = value; }
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        [SerializeField] private string m_Text = "";
        public string text { get => m_Text; set => m_Text = value; }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        [NonSerialized] private Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>Every trigger set, in order (the stand-in plays no animation).</summary>
        [NonSerialized] public List<string> Triggers = new List<string>();
        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        public void SetTrigger(string name) => Triggers.Add(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [NonSerialized] private bool playing;
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = value; }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        /// <summary>
        /// Stays true after Play until Stop, even for a non-looping clip, as no audio time passes
        /// here; in Unity it turns false when the clip ends.
        /// </summary>
        public bool isPlaying => playing && clip != null;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] private int m_SortingLayerID;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private bool m_OverrideSorting;
        public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
    }
}
