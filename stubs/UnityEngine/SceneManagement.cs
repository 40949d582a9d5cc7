// Part of the stand-in for the Unity engine: SceneManager, whose LoadScene swaps the scene at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            World.pendingScene = sceneName;
        }
    }
}
