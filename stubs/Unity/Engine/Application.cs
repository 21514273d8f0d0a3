// Stands in for Unity's engine core: Application, Screen, SystemInfo, Input, PlayerPrefs and Debug (the device's side).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        static string s_Data;

        public static string persistentDataPath
        {
            get
            {
                if (s_Data == null)
                {
                    // The path comes from the DATA setting, by default ./PlayerData under the
                    // working directory, instead of Unity's per-platform app folder.
                    s_Data = Path.GetFullPath(Settings.Get("DATA", "./PlayerData"));
                    Directory.CreateDirectory(s_Data);
                }
                return s_Data;
            }
        }
        public static string streamingAssetsPath { get { return Settings.StreamingAssets; } }
        public static string dataPath { get { return Path.GetDirectoryName(streamingAssetsPath); } }
        public static string temporaryCachePath
        {
            get
            {
                var p = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static RuntimePlatform platform
        {
            // The platform comes from the PLATFORM setting and is matched case-insensitively, so
            // any unknown name falls back to Android; Unity reports the platform actually running.
            get { return Enum.TryParse(Settings.Get("PLATFORM", "Android"), true, out RuntimePlatform p) ? p : RuntimePlatform.Android; }
        }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability
        {
            get { return Enum.TryParse(Settings.Get("NETWORK", "ReachableViaLocalAreaNetwork"), true, out NetworkReachability n) ? n : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get { return Settings.Get("VERSION", "1.0.0"); } }
        public static string identifier { get { return Settings.Get("IDENTIFIER", "com.readbook.app"); } }

        public static void Quit()
        {
            DeviceLog.Write("quit");
            PlayerLoop.Quit();
        }
        /// <summary>
        /// Only writes a device log line, unlike Unity, which hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) { DeviceLog.Write("open url " + url); }

        // The plain device grants what is asked.
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }


    public static class Screen
    {
        static ScreenOrientation s_Orientation = ScreenOrientation.Portrait;

        static int Size(string key, int def) { return int.TryParse(Settings.Get(key, null), out int v) ? v : def; }
        static bool Landscape { get { return s_Orientation == ScreenOrientation.LandscapeLeft || s_Orientation == ScreenOrientation.LandscapeRight; } }

        // Width and height are the portrait ones from the settings, swapped while the screen is turned.
        public static int width { get { return Landscape ? Size("SCREEN_HEIGHT", 1920) : Size("SCREEN_WIDTH", 1080); } }
        public static int height { get { return Landscape ? Size("SCREEN_WIDTH", 1080) : Size("SCREEN_HEIGHT", 1920); } }
        public static float dpi { get { return Size("SCREEN_DPI", 440); } }
        public static ScreenOrientation orientation
        {
            get { return s_Orientation; }
            set
            {
                // AutoRotation is stored as Portrait, so reading orientation back never gives
                // AutoRotation; in Unity it turns on automatic rotation, and orientation then
                // reports the screen's actual one.
                s_Orientation = value == ScreenOrientation.AutoRotation ? ScreenOrientation.Portrait : value;
            }
        }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// Always the whole screen here, whereas Unity leaves out notches and system bars.
        /// </summary>
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return Settings.Get("DEVICE_MODEL", "StandIn Phone"); } }
        public static string deviceUniqueIdentifier { get { return Settings.Get("DEVICE_ID", "standin-device-0001"); } }
        public static string operatingSystem { get { return Settings.Get("OPERATING_SYSTEM", "Android OS 10 / API-29"); } }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Keys.s_Down.Contains(key); }
        /// <summary>
        /// Reads the same set as GetKeyDown, whereas Unity's GetKey stays true on every frame a key
        /// is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return Keys.s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return Keys.s_Up.Contains(key); }
        /// <summary>
        /// Mouse buttons, mousePosition and touches always read as idle in this stub, unlike Unity,
        /// which reports the device's real pointer and touches.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Home = 278, End = 279, PageUp = 280, PageDown = 281, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304, LeftControl = 306, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    // Kept in PlayerPrefs.json under persistentDataPath, written on each change as the device keeps it.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Store;
        static readonly object s_Lock = new object();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                if (s_Store == null)
                {
                    s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                }
                return s_Store;
            }
        }

        static void Set<T>(Dictionary<string, T> table, string key, T value)
        {
            lock (s_Lock)
            {
                Remove(key);
                table[key] = value;
                Save();
            }
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void SetInt(string key, int value) { Set(Data.ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Data.floats, key, value); }
        public static void SetString(string key, string value) { Set(Data.strings, key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { lock (s_Lock) return Data.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { lock (s_Lock) return Data.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { lock (s_Lock) return Data.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static bool HasKey(string key)
        {
            lock (s_Lock) return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        }
        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                Remove(key);
                Save();
            }
        }
        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                s_Store = new Store();
                Save();
            }
        }
        public static void Save()
        {
            lock (s_Lock)
            {
                var tmp = FilePath + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(tmp, FilePath, true);
            }
        }
    }

    // The engine's console: stderr, so that stdout keeps the screen and the [device] lines.
    public static class Debug
    {

        static void Write(string kind, object message)
        {
            Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString()));
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
    }
}
