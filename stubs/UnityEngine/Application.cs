// Stand-in for UnityEngine.Application, Screen, SystemInfo and QualitySettings (Unity is not available
// here). persistentDataPath is a setting: the PERSISTENT_DATA_PATH environment variable.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool quitting;

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                // An unset or empty variable falls back to a folder under the system temp path,
                // while Unity picks a fixed folder per platform.
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "game-persistent-data") : path;
            }
        }
        /// <summary>
        /// Always "1.0" here, while Unity returns the version set in the project.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static bool isQuitting { get { return quitting; } }
        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        public static void Quit()
        {
            quitting = true;
            Debug.Log("Application.Quit");
            Engine.RaiseQuit();
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// These can be set here and start at fixed defaults, while Unity's Screen.width and
        /// Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 160f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = SHA1.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
            }
        }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string deviceName { get { return Environment.MachineName; } }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static string[] names = { "Low", "Medium", "High" };
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static int GetQualityLevel() { return level; }
    }
}
