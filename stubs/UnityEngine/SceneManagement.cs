// Stand-in for the Unity engine's scene management: a scene is the set of root objects that the start
// program's builder for that name makes; loading one replaces the open scene at the end of the frame.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal const int DontDestroyOnLoadHandle = -1;

        static readonly List<string> names = new List<string>();
        static int active;

        readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        internal static int ActiveHandle
        {
            get { return active; }
        }

        internal static void Open(string name)
        {
            names.Add(name);
            active = names.Count;
        }

        internal static void Reset()
        {
            names.Clear();
            active = 0;
        }

        public string name
        {
            get
            {
                if (handle == DontDestroyOnLoadHandle) return "DontDestroyOnLoad";
                return handle > 0 && handle <= names.Count ? names[handle - 1] : "";
            }
        }

        public GameObject[] GetRootGameObjects()
        {
            return Engine.Roots(handle).ToArray();
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(Scene.ActiveHandle);
        }

        /// <summary>Loads at the end of this frame; only single loading is served.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.RequestSceneLoad(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.RequestSceneLoad(sceneName);
        }
    }
}
