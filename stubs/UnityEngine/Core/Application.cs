// Stand-in for UnityEngine's Application, Screen, RuntimePlatform and RuntimeInitializeOnLoadMethodAttribute (engine not available here).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The running player: an Android phone whose data folder is GAME_SAVE_DIR (else ./save).
    /// </summary>
    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string persistentDataPath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Directory.GetCurrentDirectory(), "save");
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static string loadedLevelName
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        public static void OpenURL(string url)
        {
            Engine.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.Log("Application.Quit");
        }
    }

    /// <summary>
    /// The platform the code compares against.
    /// </summary>
    public enum RuntimePlatform
    {
        Android
    }

    /// <summary>
    /// The phone's portrait screen.
    /// </summary>
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    /// <summary>
    /// Marks a static method that Engine.Boot runs once, before the first scene loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }
}
