// Stand-in for the Unity engine (not the real engine): MonoBehaviour, its messages and coroutines, and ScriptableObject.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Messages are found by name (any access, base classes too): Awake then OnEnable when the object becomes
    /// active, Start before the first Update, Update, OnGUI, OnDisable, OnDestroy, OnApplicationQuit.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        internal void Refresh()
        {
            if (destroyed || EngineHost.suspend > 0) return;
            if (!awoken && go.activeInHierarchy)
            {
                awoken = true;
                Send(this, "Awake");
            }
            if (!go.activeInHierarchy) StopAllCoroutines();
            bool want = !destroyed && awoken && enabled && go.activeInHierarchy;
            if (want == live) return;
            live = want;
            Send(this, want ? "OnEnable" : "OnDisable");
        }

        internal override void Kill()
        {
            if (live)
            {
                live = false;
                Send(this, "OnDisable");
            }
            StopAllCoroutines();
            if (awoken) Send(this, "OnDestroy");
            base.Kill();
        }

        /// <summary>Runs the routine to its first yield at once; none starts on an inactive object (as in Unity).</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            EngineHost.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in EngineHost.coroutines.Where(c => c.owner == this && c.routine == routine)) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in EngineHost.coroutines.Where(c => c.owner == this)) c.done = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            so.Wake();
            return so;
        }

        internal void Wake()
        {
            Send(this, "Awake");
            Send(this, "OnEnable");
        }
    }
}
