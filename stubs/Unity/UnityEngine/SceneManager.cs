// Stands in for Unity's SceneManager: loading a scene destroys what DontDestroyOnLoad did not
// keep, makes the scene active and builds its root from what the host registered for it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene active;
        private static string pending;

        /// <summary>The components each scene's root carries, set by the host.</summary>
        public static readonly Dictionary<string, Type[]> SceneRoots = new Dictionary<string, Type[]>();

        public static Scene GetActiveScene() { return active; }

        /// <summary>As in Unity, the scene changes at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (GameObject root in EngineLoop.roots.ToArray())
                if (!root.keptOnLoad) root.DestroyNow();
            active = new Scene { name = name };
            if (SceneRoots.TryGetValue(name, out Type[] components)) Placeholder.Root(name, components);
        }

        internal static void Reset()
        {
            active = new Scene();
            pending = null;
        }
    }
}
