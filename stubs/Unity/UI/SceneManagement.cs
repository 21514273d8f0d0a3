// Stands in for UnityEngine.SceneManagement: a scene is a name (the first is "main", as the app starts there); loading
// one makes it active on the next frame. Scenes have no content: the core makes objects on demand.
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        private static Scene s_Active = new Scene("main");

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            MainThread.Post(() =>
            {
                s_Active = new Scene(sceneName);
                sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
                op.Complete();
            });
            return op;
        }
    }
}
