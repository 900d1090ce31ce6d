// Stand-in for the Unity engine: its scene manager.
namespace UnityEngine.SceneManagement;

public struct Scene
{
    public int buildIndex { get; internal set; }
}

public static class SceneManager
{
    public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }

    // The scene is emptied and built again as the frame ends.
    public static void LoadScene(int sceneBuildIndex) { Engine.sceneToLoad = sceneBuildIndex; }
}
