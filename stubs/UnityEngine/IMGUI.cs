// Stand-in for the Unity engine (not the real engine): the immediate-mode GUI the developer console uses; it draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

    public enum TextAnchor { LowerLeft = 6 }

    /// <summary>The event OnGUI is handling (null outside OnGUI).</summary>
    public sealed class Event
    {
        internal Event(EventType type, KeyCode keyCode)
        {
            this.type = type;
            this.keyCode = keyCode;
        }

        public static Event current { get; internal set; }
        public EventType type { get; }
        public KeyCode keyCode { get; }
        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            alignment = other.alignment;
            richText = other.richText;
            wordWrap = other.wordWrap;
        }

        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public bool richText { get; set; }
        public bool wordWrap { get; set; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle textArea { get; } = new GUIStyle();
    }

    public class GUI
    {
        private static GUISkin guiSkin;
        private static string nextName, focused;

        public static GUISkin skin => guiSkin ?? (guiSkin = ScriptableObject.CreateInstance<GUISkin>());

        /// <summary>The labels drawn in the latest frame's repaint, for the host to print.</summary>
        public static readonly List<string> Labels = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            // Nothing is drawn, unlike Unity; only the text passed during a Repaint event is kept
            // in Labels.
            if (Event.current != null && Event.current.type == EventType.Repaint) Labels.Add(text);
        }
        public static void SetNextControlName(string name) => nextName = name;
        public static void FocusControl(string name) => focused = name;

        /// <summary>The focused field takes the text the host typed (EngineHost.TypeText).</summary>
        public static string TextField(Rect position, string text, GUIStyle style)
        {
            bool focus = nextName != null && nextName == focused;
            nextName = null;
            if (!focus || EngineHost.typed == null) return text;
            text += EngineHost.typed;
            EngineHost.typed = null;
            return text;
        }

        internal static void Clear()
        {
            nextName = focused = null;
            GUIUtility.keyboardControl = 0;
        }
    }

    public class GUIUtility
    {
        public static int keyboardControl { get; set; }
        /// <summary>
        /// The control ID is ignored and every call builds a new object, unlike Unity, which
        /// returns the same state object for the same control ID.
        /// </summary>
        public static object GetStateObject(Type t, int controlID) => Activator.CreateInstance(t);
    }

    public class TextEditor
    {
        /// <summary>
        /// An empty body here, where Unity moves the cursor to the end of the text.
        /// </summary>
        public void MoveTextEnd() { }
    }
}
