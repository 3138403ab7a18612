// Stand-in for the Unity engine (not the real engine): UnityEngine.SceneManagement, scenes built by builders the host registers.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        internal static string active = "", pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(active);

        /// <summary>Carried out at the end of the current frame, or at once outside a frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (EngineHost.busy > 0) pending = sceneName;
            else EngineHost.Outside(() => Load(sceneName));
        }

        /// <summary>
        /// Destroys the root objects not kept by DontDestroyOnLoad, builds the scene with Awake/OnEnable held
        /// back until the builder returns (then given in creation order, as a loaded scene gets them), then
        /// raises sceneLoaded.
        /// </summary>
        internal static void Load(string sceneName)
        {
            if (!EngineHost.scenes.TryGetValue(sceneName, out var build))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded: no builder is registered for it.");
                return;
            }
            foreach (var go in EngineHost.objects.ToArray())
                if (go.transform.parent == null && !go.keep) Object.DestroyNow(go);
            active = sceneName;
            EngineHost.suspend++;
            try { build(); }
            finally { EngineHost.suspend--; }
            foreach (var go in EngineHost.objects.ToArray()) go.RefreshSelf();
            sceneLoaded?.Invoke(new Scene(sceneName), LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            active = "";
            pending = null;
            sceneLoaded = null;
        }
    }
}
