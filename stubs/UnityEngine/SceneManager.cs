// Stand-in for the game engine's SceneManager (UnityEngine.SceneManagement): scene loads the host carries out.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            EngineHost.RequestScene(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineHost.CurrentSceneName };
        }
    }

    public struct Scene
    {
        public string name;
    }
}
