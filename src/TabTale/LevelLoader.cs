using UnityEngine;
using UnityEngine.SceneManagement;

namespace TabTale
{
    /// <summary>
    /// Loads the game's scenes, and keeps the rate-us "never show" choice (saved in PlayerPrefs). Every level runs in
    /// the one run scene, which reads the started match's level itself. The single instance is made on first use and
    /// kept across scene loads.
    /// </summary>
    public class LevelLoader : MonoBehaviour
    {
        private const string RunScene = "Game";
        private const string NeverShowRateUsKey = "NeverShowRateUs";

        private static LevelLoader loader;

        public int neverShowRateUs;

        public static LevelLoader Loader
        {
            get
            {
                if (loader == null)
                {
                    GameObject holder = new GameObject("LevelLoader");
                    DontDestroyOnLoad(holder);
                    loader = holder.AddComponent<LevelLoader>();
                }
                return loader;
            }
        }

        private void Awake()
        {
            neverShowRateUs = PlayerPrefs.GetInt(NeverShowRateUsKey, 0);
        }

        public static void LoadLevel()
        {
            SceneManager.LoadScene(RunScene);
        }

        public static void LoadCustomScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }

        public void SetRateUsInt(int value)
        {
            neverShowRateUs = value;
            PlayerPrefs.SetInt(NeverShowRateUsKey, value);
            PlayerPrefs.Save();
        }
    }
}
