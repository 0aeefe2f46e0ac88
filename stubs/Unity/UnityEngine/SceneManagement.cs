// Stand-in for UnityEngine.SceneManagement (Unity engine): LoadScene(Async) destroys the roots not kept by
// DontDestroyOnLoad and runs the builder the host registered for the scene (Engine.RegisterScene). LoadScene
// takes effect at the start of the next frame; LoadSceneAsync reports progress 0.9 a frame later, then loads
// on the next frame that allowSceneActivation is true.
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => name != null && name == Engine.activeScene;
        public bool IsValid() => !string.IsNullOrEmpty(name);
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() => Engine.Roots.Where(g => !g.keptOnLoad).ToArray();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestScene(sceneName, null);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(Engine.SceneName(sceneBuildIndex), null);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }
    }
}
