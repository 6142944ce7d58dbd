// Part of the stand-in for the Unity engine: Application, Screen, Input and their enums.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10 }
    public enum ScreenOrientation { Portrait = 1, LandscapeRight = 4 }

    public static class Application
    {
        static string s_DataPath, s_PersistentPath;

        // UNITY_DATA_PATH, else ELMEREX/Assets under the current folder.
        public static string dataPath
        {
            get { return s_DataPath ?? (s_DataPath = FullPath(Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? Path.Combine("ELMEREX", "Assets"))); }
        }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        // UNITY_PERSISTENT_DATA_PATH, else a folder under the user's home.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentPath == null)
                {
                    s_PersistentPath = FullPath(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "ELMEREX"));
                    Directory.CreateDirectory(s_PersistentPath);
                }
                return s_PersistentPath;
            }
        }

        static string FullPath(string path) { return Path.GetFullPath(path).Replace('\\', '/').TrimEnd('/'); }

        // Read the settings again (EngineLoop.Reset), so that a test can point them elsewhere.
        internal static void ResetPaths() { s_DataPath = s_PersistentPath = null; }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isConsolePlatform { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public enum KeyCode { Return = 13, M = 109, T = 116, KeypadEnter = 271 }

    // No input device: no touches and no keys. A tap on a scene's object (TouchScreen) presses the pointer for one
    // frame and lifts it the next, over that object's collider (Physics); the UI's taps are its events alone.
    public static class Input
    {
        static int s_DownFrame = -1;
        static Collider s_Tapped;
        public static Vector3 mousePosition { get; set; }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == s_DownFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == s_DownFrame + 1; }
        public static bool GetKeyDown(KeyCode key) { return false; }

        // The collider under the pointer while a tap presses and lifts it, else null.
        internal static Collider UnderPointer { get { return Time.frameCount == s_DownFrame || Time.frameCount == s_DownFrame + 1 ? s_Tapped : null; } }

        internal static void Tap(Collider collider)
        {
            s_Tapped = collider;
            s_DownFrame = Time.frameCount + 1;
        }

        internal static void ResetTap() { s_Tapped = null; s_DownFrame = -1; }
    }
}
