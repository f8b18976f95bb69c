// Stand-in for Unity's Application: Android platform, a settable data folder, level loading, OpenURL (logged) and Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        static string s_PersistentDataPath;
        internal static string s_LoadedLevelName = "";

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        // Unity's is read-only; here the start program or a test sets it. Default: a folder under the temp folder.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent-" + Environment.ProcessId);
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
            set
            {
                s_PersistentDataPath = value;
                Directory.CreateDirectory(value);
                PlayerPrefs.Forget();
            }
        }

        public static string loadedLevelName
        {
            get { return s_LoadedLevelName; }
        }

        // Done at the start of the next frame: every root object not kept by DontDestroyOnLoad is destroyed, then
        // <EngineLoop.ScenesFolder>/<name>.json is built (additive: nothing is destroyed).
        public static void LoadLevel(string name)
        {
            EngineLoop.QueueLoad(name, false);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return EngineLoop.QueueLoad(levelName, false);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return EngineLoop.QueueLoad(levelName, true);
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineLoop.Quit();
        }

        internal static void Reset()
        {
            s_LoadedLevelName = "";
        }
    }
}
