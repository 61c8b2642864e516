// Stands in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and UnityEngine.AsyncOperation.
// Scenes are the builders the host registers with Engine.RegisterScene; loads happen at the end of a frame.
namespace UnityEngine
{
    public class AsyncOperation
    {
        internal string sceneName;
        internal int frame;

        public bool allowSceneActivation { get; set; } = true;

        public float progress { get; internal set; }

        internal bool isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }

        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.RequestLoadAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.RequestLoadAsync(sceneName);
        }
    }
}
