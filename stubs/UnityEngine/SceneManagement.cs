// Stand-in for the Unity engine's scene manager (UnityEngine.SceneManagement), not Unity itself:
// scenes are the host's build list; a load swaps scenes at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public readonly string name;
        public readonly int buildIndex;
        internal readonly int handle;

        internal Scene(string name, int buildIndex, int handle)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            this.handle = handle;
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.ActiveScene; }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName, null); }

        /// <summary>Done once the scene is loaded, at the end of this frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneName, op);
            return op;
        }
    }
}
