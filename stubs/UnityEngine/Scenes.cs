// Stand-in for Unity's SceneManagement, written for this project from Unity's documented behaviour; not the real library.
namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene, known by its name.</summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Loads the scenes the host registered with Engine.RegisterScene.</summary>
    public static class SceneManager
    {
        /// <summary>Loads at the end of the current frame: every object not kept is destroyed, then the scene's builder runs.</summary>
        public static void LoadScene(string pSceneName) => Engine.RequestLoad(pSceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.s_ActiveScene };
    }
}
