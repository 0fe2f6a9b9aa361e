// Stands in for Unity's UnityEngine.SceneManagement: scenes are loaded by Player at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>
        /// An unknown name quietly loads nothing here, where Unity logs an error.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            LoadScene(Array.IndexOf(Player.sceneNames, sceneName));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Player.sceneToLoad = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            Scene scene = new Scene();
            scene.buildIndex = Player.activeScene;
            return scene;
        }
    }
}
