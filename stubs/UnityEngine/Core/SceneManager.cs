// Stand-in for UnityEngine.SceneManagement (engine not available here): scenes registered as builders, loaded at the end of a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// A loaded scene: its name.
    /// </summary>
    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName; }
        }
    }

    /// <summary>
    /// Scenes are builders registered by name (registration order is the build index). LoadScene takes effect at
    /// the end of the frame: the scene's objects bar DontDestroyOnLoad ones are destroyed, the builder runs with
    /// scripts held, then Awake/OnEnable run over the new scene.
    /// </summary>
    public static class SceneManager
    {
        private static readonly List<string> names = new List<string>();
        private static readonly List<Action> builders = new List<Action>();
        private static int active = -1;
        private static int pending = -1;

        public static int sceneCountInBuildSettings
        {
            get { return names.Count; }
        }

        public static void RegisterScene(string name, Action build)
        {
            int index = names.IndexOf(name);
            if (index >= 0)
            {
                builders[index] = build;
                return;
            }
            names.Add(name);
            builders.Add(build);
        }

        public static void LoadScene(string sceneName)
        {
            int index = names.IndexOf(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending = index;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(active < 0 ? "" : names[active]);
        }

        internal static void LoadPending()
        {
            if (pending >= 0)
            {
                int index = pending;
                pending = -1;
                LoadNow(index);
            }
        }

        internal static void LoadNow(int index)
        {
            foreach (GameObject go in Engine.roots.ToArray())
            {
                if (!go.m_KeepOnLoad)
                {
                    Engine.DestroyNow(go);
                }
            }
            active = index;
            Engine.hold++;
            try
            {
                builders[index]();
            }
            finally
            {
                Engine.hold--;
            }
            if (Engine.hold == 0)
            {
                foreach (GameObject go in Engine.roots.ToArray())
                {
                    Engine.Refresh(go);
                }
            }
        }

        internal static void Clear()
        {
            active = -1;
            pending = -1;
        }
    }
}
