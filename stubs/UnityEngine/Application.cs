// Stand-in for Unity 4's UnityEngine.Application and Screen (the engine is not available here):
// the game runs as an Android build on a 640x960 portrait phone that is on a local network.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        Japanese = 22,
        Korean = 23,
        Unknown = 42
    }

    public static class Application
    {
        static string s_PersistentDataPath;

        // Every URL the game asked the phone to open, oldest first.
        public static readonly List<string> OpenedURLs = new List<string>();
        // Every script the game asked a web page to run.
        public static readonly List<string> ExternalEvals = new List<string>();

        public static bool isQuitting { get; private set; }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Settable here, unlike Unity, where it is read-only; it starts at local network, and
        /// Reset puts it back there.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Chinese; } }
        public static string unityVersion { get { return "4.6.9f1"; } }
        public static string version { get { return "1.0"; } }
        public static string bundleIdentifier { get { return "com.example.idolchat"; } }
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }
        public static string loadedLevelName { get { return "Main"; } }
        public static int loadedLevel { get { return 0; } }

        // PERSISTENT_DATA_PATH, else <working directory>/persistent.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                    Directory.CreateDirectory(path);
                    s_PersistentDataPath = path;
                }
                return s_PersistentDataPath;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The application's own folder: the game's Resources folder stands for its contents.
        public static string dataPath
        {
            get { return Resources.Root.Length > 0 ? Path.GetDirectoryName(Resources.Root) : Directory.GetCurrentDirectory(); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static void RegisterLogCallback(LogCallback handler)
        {
            Debug.s_Callback = handler;
        }

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void ExternalEval(string script)
        {
            ExternalEvals.Add(script);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            // Keeps only the function name and drops the arguments, which Unity passes on to the
            // page's function.
            ExternalEvals.Add(functionName);
        }

        // Saves the preferences and raises the flag; the host decides when to stop.
        public static void Quit()
        {
            isQuitting = true;
            PlayerPrefs.Save();
        }

        public static void LoadLevel(string name)
        {
            // Only logs: no scene is loaded and loadedLevelName stays "Main", unlike Unity, which
            // switches scenes.
            Debug.LogWarning("Application.LoadLevel(" + name + "): there are no scenes here");
        }

        internal static void Reset()
        {
            isQuitting = false;
            OpenedURLs.Clear();
            ExternalEvals.Clear();
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
            runInBackground = false;
            s_PersistentDataPath = null;
        }

        static Application()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width, height and the other screen values are plain settable properties that read back
        /// at once. In Unity, width and height are read-only, and a SetResolution call takes effect
        /// only at the end of the frame.
        /// </summary>
        public static int width { get; set; }
        public static int height { get; set; }
        public static float dpi { get; set; }
        public static ScreenOrientation orientation { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        /// <summary>
        /// Only stored: it does not keep the device from sleeping or let it sleep.
        /// </summary>
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }

        static Screen()
        {
            Reset();
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            width = 640;
            height = 960;
            dpi = 320f;
            orientation = ScreenOrientation.Portrait;
            autorotateToPortrait = true;
            autorotateToPortraitUpsideDown = true;
            autorotateToLandscapeLeft = true;
            autorotateToLandscapeRight = true;
            fullScreen = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
