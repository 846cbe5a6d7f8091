// Stand-in for the Unity engine: SceneManager and Scene over the scenes the host registered
// (EngineHost.RegisterScene).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string m_name;
        public string name => m_name ?? "";
        public bool isLoaded => !string.IsNullOrEmpty(m_name);
        public bool IsValid() => isLoaded;
        public GameObject[] GetRootGameObjects() => EngineHost.RootObjects();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { m_name = EngineHost.s_activeScene };

        // As in Unity, the load happens at the start of the next frame.
        public static void LoadScene(string sceneName) => EngineHost.QueueSceneLoad(sceneName, false);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineHost.QueueSceneLoad(sceneName, mode == LoadSceneMode.Additive);
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineHost.QueueSceneLoad(sceneName, false);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => EngineHost.QueueSceneLoad(sceneName, mode == LoadSceneMode.Additive);
    }
}
