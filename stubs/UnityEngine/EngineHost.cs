// Stand-in for the Unity engine (not the real engine): EngineHost, the small API through which a host or a test plays the engine's part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// A frame: time moves on, Start for behaviours not started yet, Update, coroutines, OnGUI (Layout, then a
    /// KeyDown and a KeyUp per pressed key, then Repaint), due and pending destroys, then a pending scene load.
    /// Objects are visited in creation order, and each one's components in the order they were added; the
    /// types of ScriptOrder come after all others.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<(double due, Object obj)> timed = new List<(double, Object)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static List<KeyCode> keys = new List<KeyCode>(), pressed = new List<KeyCode>();
        internal static string typed;
        internal static int busy, suspend;
        private static bool quitDone;

        /// <summary>Game seconds (unscaled) that one Frame() lasts.</summary>
        public static float FrameTime { get; set; } = 0.05f;

        /// <summary>Folder that Resources.Load searches for files.</summary>
        public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The project's script execution order: behaviours of these types start and update after all others, in this order.</summary>
        public static List<Type> ScriptOrder { get; set; } = new List<Type>();

        /// <summary>True once Application.Quit() was called.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Input.GetKeyDown(key) is true during the next frame, whose OnGUI gets KeyDown then KeyUp.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);

        /// <summary>The next GUI.TextField call that has focus returns its text plus this.</summary>
        public static void TypeText(string text) => typed += text;

        public static void Advance(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4); n > 0; n--) Frame();
        }

        public static void Frame()
        {
            busy++;
            try
            {
                Time.Tick(FrameTime);
                keys = pressed;
                pressed = new List<KeyCode>();
                for (var todo = Behaviours(b => b.live && !b.started); todo.Count > 0; todo = Behaviours(b => b.live && !b.started))
                    foreach (var b in todo.Where(b => b.live && !b.started))
                    {
                        b.started = true;
                        if (Object.Send(b, "Start") is System.Collections.IEnumerator routine) b.StartCoroutine(routine);
                    }
                foreach (var b in Behaviours(b => b.started)) if (b.live) Object.Send(b, "Update");
                foreach (var c in coroutines.ToArray()) if (!c.done && c.Ready) c.Step();
                coroutines.RemoveAll(c => c.done);
                Gui();
                foreach (var t in timed.Where(t => t.due <= Time.exactTime + 1e-6).ToList())
                {
                    timed.Remove(t);
                    pendingDestroy.Add(t.obj);
                }
            }
            finally
            {
                busy--;
                keys.Clear();
            }
            EndOfWork();
        }

        private static void Gui()
        {
            var guis = Behaviours(b => b.live && Object.Message(b.GetType(), "OnGUI") != null);
            GUI.Labels.Clear();
            var events = new List<Event> { new Event(EventType.Layout, KeyCode.None) };
            foreach (var key in keys) events.AddRange(new[] { new Event(EventType.KeyDown, key), new Event(EventType.KeyUp, key) });
            events.Add(new Event(EventType.Repaint, KeyCode.None));
            foreach (var e in events)
            {
                Event.current = e;
                foreach (var b in guis) if (b.live) Object.Send(b, "OnGUI");
            }
            Event.current = null;
        }

        /// <summary>Runs engine work outside a frame (a scene load) with destroys deferred to its end.</summary>
        internal static void Outside(Action work)
        {
            busy++;
            try { work(); }
            finally { busy--; }
            EndOfWork();
        }

        private static void EndOfWork()
        {
            if (busy > 0) return;
            busy++;
            try
            {
                do
                {
                    while (pendingDestroy.Count > 0)
                    {
                        var obj = pendingDestroy[0];
                        pendingDestroy.RemoveAt(0);
                        Object.DestroyNow(obj);
                    }
                    var scene = SceneManager.pending;
                    SceneManager.pending = null;
                    if (scene != null) SceneManager.Load(scene);
                } while (pendingDestroy.Count > 0 || SceneManager.pending != null);
            }
            finally { busy--; }
        }

        internal static List<MonoBehaviour> Behaviours(Func<MonoBehaviour, bool> which) =>
            objects.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().Where(which)
                .OrderBy(b => ScriptOrder.IndexOf(b.GetType())).ToList();

        /// <summary>Sends OnApplicationQuit to the behaviours of active objects (once), those kept by
        /// DontDestroyOnLoad last, so the scene's own objects have stored their state by then.</summary>
        public static void Quit()
        {
            if (quitDone) return;
            quitDone = true;
            foreach (var b in Behaviours(b => b.awoken && b.gameObject.activeInHierarchy).OrderBy(b => Kept(b.transform)))
                Object.Send(b, "OnApplicationQuit");
        }

        private static bool Kept(Transform t) => t.parent == null ? t.gameObject.keep : Kept(t.parent);

        /// <summary>For tests: destroys every object, clears resources and engine statics, time back to 0.</summary>
        public static void Reset()
        {
            busy = suspend = 0;
            foreach (var go in objects.OrderBy(g => g.keep).ToArray()) if (go.transform.parent == null) Object.DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            timed.Clear();
            resources.Clear();
            keys.Clear();
            pressed.Clear();
            typed = null;
            quitDone = QuitRequested = false;
            ScriptOrder = new List<Type>();
            SceneManager.Clear();
            Time.Clear();
            Random.InitState(Environment.TickCount);
            GUI.Clear();
            Cursor.visible = true;
            AudioListener.volume = 1f;
        }
    }
}
