// Stand-in for UnityEngine's services: Debug (each log line to standard output, warnings and errors prefixed, and
// Application.logMessageReceived raised), Application (a real persistent data folder: UnityEngine.StandIn.Device, else
// the env var GAME_DATA_PATH, else <app base>/persistent; platform Android), Screen, Input (fed by
// UnityEngine.StandIn.InputFeed), SystemInfo (deviceUniqueIdentifier kept in the data folder), Caching (nothing is
// cached), AndroidJavaClass / AndroidJavaObject (inert: calls answer default) and the enums they use.
// The host and tests set the device through UnityEngine.StandIn.Device (machineDataPath: the folder the devices of this
// machine share, where the sign-in stand-ins keep their local accounts).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Every Debug call goes through one shared Logger whose filterLogType starts at LogType.Log,
    /// so every log type passes: Error 0, Assert 1, Warning 2 and Log 3 are each at most 3, and
    /// Exception always passes. It then goes through ConsoleLogHandler, which writes the line and
    /// calls the Application log listeners on the same thread. Application, Screen and SystemInfo
    /// read the public fields of StandIn.Device each time they are asked. Input reads InputFeed,
    /// whose key states are stamped with Time.frameCount and which subscribes its Clear to
    /// Runner.Resetting when first used.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(object message);
        void Log(string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
        void LogFormat(LogType logType, string format, params object[] args);
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
            logEnabled = true;
            filterLogType = LogType.Log;
        }

        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }

        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            if (logType == LogType.Exception) return true;
            if (filterLogType == LogType.Exception) return false;
            return logType <= filterLogType;
        }

        private static string GetString(object message)
        {
            return message != null ? message.ToString() : "Null";
        }

        public void Log(LogType logType, object message)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", GetString(message));
        }
        public void Log(LogType logType, object message, Object context)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", GetString(message));
        }
        public void Log(object message) { Log(LogType.Log, message); }
        public void Log(string tag, object message)
        {
            if (IsLogTypeAllowed(LogType.Log)) logHandler.LogFormat(LogType.Log, null, "{0}: {1}", tag, GetString(message));
        }
        public void LogWarning(string tag, object message)
        {
            if (IsLogTypeAllowed(LogType.Warning)) logHandler.LogFormat(LogType.Warning, null, "{0}: {1}", tag, GetString(message));
        }
        public void LogError(string tag, object message)
        {
            if (IsLogTypeAllowed(LogType.Error)) logHandler.LogFormat(LogType.Error, null, "{0}: {1}", tag, GetString(message));
        }
        public void LogException(Exception exception)
        {
            if (logEnabled) logHandler.LogException(exception, null);
        }
        public void LogException(Exception exception, Object context)
        {
            if (logEnabled) logHandler.LogException(exception, context);
        }
        public void LogFormat(LogType logType, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args);
        }
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args);
        }
    }

    // Writes each log line to standard output and raises Application.logMessageReceived.
    internal sealed class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            Write(logType, message, null);
        }

        public void LogException(Exception exception, Object context)
        {
            string text = exception == null ? "Null" : exception.GetType().FullName + ": " + exception.Message;
            Write(LogType.Exception, text, exception != null ? exception.StackTrace ?? string.Empty : string.Empty);
        }

        private static void Write(LogType logType, string message, string stackTrace)
        {
            string prefix;
            switch (logType)
            {
                case LogType.Warning: prefix = "[Warning] "; break;
                case LogType.Error: prefix = "[Error] "; break;
                case LogType.Assert: prefix = "[Assert] "; break;
                case LogType.Exception: prefix = "[Exception] "; break;
                default: prefix = string.Empty; break;
            }
            lock (Console.Out)
            {
                Console.Out.WriteLine(prefix + message);
                // An exception's stack follows it, as in Unity's log.
                if (logType == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) Console.Out.WriteLine(stackTrace);
                Console.Out.Flush();
            }
            if (Application.HasLogListeners) Application.RaiseLogMessage(message, stackTrace ?? Environment.StackTrace, logType);
        }
    }

    public static class Debug
    {
        private static readonly ILogger s_Logger = new Logger(new ConsoleLogHandler());

        [Obsolete("Debug.logger is obsolete. Please use Debug.unityLogger instead")]
        public static ILogger logger { get { return s_Logger; } }

        public static bool isDebugBuild { get { return StandIn.Device.isDebugBuild; } }

        public static void Log(object message) { s_Logger.Log(LogType.Log, message); }
        public static void Log(object message, Object context) { ((Logger)s_Logger).Log(LogType.Log, message, context); }
        public static void LogFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Log, format, args); }
        public static void LogFormat(Object context, string format, params object[] args) { s_Logger.LogFormat(LogType.Log, context, format, args); }
        public static void LogWarning(object message) { s_Logger.Log(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { ((Logger)s_Logger).Log(LogType.Warning, message, context); }
        public static void LogWarningFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Warning, format, args); }
        public static void LogError(object message) { s_Logger.Log(LogType.Error, message); }
        public static void LogError(object message, Object context) { ((Logger)s_Logger).Log(LogType.Error, message, context); }
        public static void LogErrorFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Error, format, args); }
        public static void LogException(Exception exception) { s_Logger.LogException(exception, null); }
        public static void LogException(Exception exception, Object context) { s_Logger.LogException(exception, context); }

        public static void Assert(bool condition)
        {
            // Logs on every failed call here, while Unity marks Debug.Assert with
            // Conditional("UNITY_ASSERTIONS"), so its calls vanish from builds without that
            // symbol.
            if (!condition) s_Logger.Log(LogType.Assert, "Assertion failed");
        }
        public static void Assert(bool condition, object message)
        {
            if (!condition) s_Logger.Log(LogType.Assert, message);
        }
        public static void Assert(bool condition, string message)
        {
            if (!condition) s_Logger.Log(LogType.Assert, message);
        }

        // Nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
        Hungarian = 18
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static bool HasLogListeners
        {
            get { return logMessageReceived != null || logMessageReceivedThreaded != null; }
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
            handler = logMessageReceivedThreaded;
            if (handler != null) handler(condition, stackTrace, type);
        }

        public static string persistentDataPath { get { return StandIn.Device.PersistentDataFolder(); } }
        public static string dataPath { get { return StandIn.Device.DataFolder(); } }
        // The game's data folder beside the build output (<base>/StreamingAssets).
        public static string streamingAssetsPath { get { return Path.Combine(StandIn.Device.DataFolder(), "StreamingAssets"); } }
        /// <summary>
        /// Kept inside the persistent data folder here, unlike Unity, whose temporary cache is a
        /// separate folder; the folder is created on each read.
        /// </summary>
        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform { get { return StandIn.Device.platform; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform
        {
            get { return StandIn.Device.platform == RuntimePlatform.Android || StandIn.Device.platform == RuntimePlatform.IPhonePlayer; }
        }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return StandIn.Device.isFocused; } }
        public static string version { get { return StandIn.Device.version; } }
        public static string identifier { get { return StandIn.Device.identifier; } }
        [Obsolete("bundleIdentifier is deprecated. Please use identifier instead.")]
        public static string bundleIdentifier { get { return StandIn.Device.identifier; } }
        public static string productName { get { return StandIn.Device.productName; } }
        public static string companyName { get { return StandIn.Device.companyName; } }
        // Empty outside WebGL, as in Unity.
        public static string absoluteURL { get { return StandIn.Device.absoluteURL; } }
        public static SystemLanguage systemLanguage { get { return StandIn.Device.systemLanguage; } }
        public static NetworkReachability internetReachability { get { return StandIn.Device.internetReachability; } }
        /// <summary>
        /// Only stored in this stub: frame pacing comes from the deltaTime given to Runner.Frame,
        /// while Unity uses this value to cap the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }

        /// <summary>
        /// Nothing is opened here: the URL is only recorded in Device.openedUrls and logged, where
        /// Unity hands it to the platform to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            StandIn.Device.openedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>
        /// The stub keeps running: Quit only sets Device.quitRequested and logs, where Unity ends
        /// the player and sends OnApplicationQuit; here that message goes out only through
        /// Runner.SendApplicationQuit.
        /// </summary>
        public static void Quit()
        {
            StandIn.Device.quitRequested = true;
            Debug.Log("Application.Quit");
        }

        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
        public static void CaptureScreenshot(string filename, int superSize)
        {
            // Nothing is drawn, so nothing is written.
            Debug.Log("Application.CaptureScreenshot: " + filename);
        }

        // Unity answers false where the platform has no advertising identifier; the stand-in device has none.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            return false;
        }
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

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return string.Format("{0} x {1} @ {2}Hz", width, height, refreshRate); }
    }

    public static class Screen
    {
        public static int width { get { return StandIn.Device.screenWidth; } }
        public static int height { get { return StandIn.Device.screenHeight; } }
        public static float dpi { get { return StandIn.Device.screenDpi; } }
        /// <summary>
        /// The refresh rate is fixed at 60 in this stub, where Unity reports the display's own
        /// rate.
        /// </summary>
        public static Resolution currentResolution
        {
            get
            {
                Resolution r = new Resolution();
                r.width = StandIn.Device.screenWidth;
                r.height = StandIn.Device.screenHeight;
                r.refreshRate = 60;
                return r;
            }
        }
        /// <summary>
        /// Setting it only stores the value: Screen.width and height keep Device.screenWidth and
        /// screenHeight, where a rotation in Unity swaps them.
        /// </summary>
        public static ScreenOrientation orientation
        {
            get { return StandIn.Device.orientation; }
            set { StandIn.Device.orientation = value; }
        }
        public static int sleepTimeout { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public float radius { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108,
        M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120,
        Y = 121, Z = 122,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304,
        LeftControl = 306,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    // Reads what UnityEngine.StandIn.InputFeed was given. A press counts as "Down" on the first frame that sees it.
    public static class Input
    {
        public static int touchCount { get { return StandIn.InputFeed.touches.Count; } }
        public static Touch[] touches { get { return StandIn.InputFeed.touches.ToArray(); } }
        public static Touch GetTouch(int index) { return StandIn.InputFeed.touches[index]; }
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; }
        /// <summary>
        /// Only stored: touches fed through InputFeed.SetTouches never move mousePosition or press
        /// mouse buttons, while Unity by default also reports the first touch as mouse input.
        /// </summary>
        public static bool simulateMouseWithTouches { get; set; }
        public static Vector3 mousePosition { get { return StandIn.InputFeed.mousePosition; } }
        public static Vector3 acceleration { get { return StandIn.InputFeed.acceleration; } }

        public static bool GetKey(KeyCode key) { return StandIn.InputFeed.IsHeld(key); }
        public static bool GetKeyDown(KeyCode key) { return StandIn.InputFeed.IsDown(key); }
        public static bool GetKeyUp(KeyCode key) { return StandIn.InputFeed.IsUp(key); }
        public static bool GetMouseButton(int button) { return StandIn.InputFeed.IsHeld(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return StandIn.InputFeed.IsDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return StandIn.InputFeed.IsUp(KeyCode.Mouse0 + button); }
        /// <summary>
        /// A name never fed gives 0 here, while Unity throws an ArgumentException for an axis not
        /// set up in its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { return StandIn.InputFeed.GetAxisValue(axisName); }
    }

    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";

        // A GUID kept in a file in the persistent data folder: the same for every run on the same data.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (File.Exists(file))
                {
                    string id = File.ReadAllText(file).Trim();
                    if (id.Length > 0) return id;
                }
                string created = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, created);
                return created;
            }
        }
        public static string deviceModel { get { return StandIn.Device.deviceModel; } }
        public static string deviceName { get { return StandIn.Device.deviceName; } }
        public static string operatingSystem { get { return StandIn.Device.operatingSystem; } }
        public static int systemMemorySize { get { return StandIn.Device.systemMemorySize; } }
        public static int graphicsMemorySize { get { return StandIn.Device.graphicsMemorySize; } }
        public static string graphicsDeviceName { get { return "StandIn GPU"; } }
    }

    public sealed class Caching
    {
        // Bundles fetched with WWW.LoadFromCacheOrDownload are kept under <persistentDataPath>/UnityCache, one file per
        // URL and version, and read from there (with no network) when asked for again.
        public static bool ready { get { return true; } }
        public static bool enabled { get; set; }
        public static int expirationDelay { get; set; }
        public static long maximumAvailableDiskSpace { get; set; }
        /// <summary>
        /// Always 0 in this stub, even when files sit in the UnityCache folder; Unity counts its
        /// caches.
        /// </summary>
        public static int cacheCount { get { return 0; } }

        static Caching()
        {
            enabled = true;
            expirationDelay = 150 * 24 * 60 * 60;
            maximumAvailableDiskSpace = 4L * 1024 * 1024 * 1024;
        }

        internal static string PathFor(string url, int version)
        {
            byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(url ?? string.Empty));
            return Path.Combine(StandIn.Device.persistentDataPath, "UnityCache", Convert.ToHexString(hash) + "_" + version);
        }

        public static bool IsVersionCached(string url, int version) { return enabled && File.Exists(PathFor(url, version)); }
        public static bool ClearCache()
        {
            string dir = Path.Combine(StandIn.Device.persistentDataPath, "UnityCache");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            return true;
        }
        /// <summary>
        /// Returns true without deleting anything, unlike Unity, where this obsolete call clears
        /// the cache; ClearCache above is the one that removes the UnityCache folder.
        /// </summary>
        [Obsolete("Please use ClearCache instead")]
        public static bool CleanCache() { return true; }
    }

    // Inert: there is no Java VM. Calls do nothing and answer default (a Java object answer is another inert object).
    public class AndroidJavaObject : IDisposable
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args) { _className = className; }

        private static T Answer<T>(string name)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        }

        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName); }
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName); }
        public FieldType Get<FieldType>(string fieldName) { return Answer<FieldType>(fieldName); }
        public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(fieldName); }
        public void Dispose() { }
        public override string ToString() { return _className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.StandIn
{
    // The stand-in device: what Application, Screen and SystemInfo report. The host and tests may set any of it.
    public static class Device
    {
        private static string _persistentDataPath;
        private static string _machineDataPath;

        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isDebugBuild;
        public static bool isFocused = true;
        public static string version = "1.0";
        public static string identifier = "com.standin.game";
        public static string productName = "Game";
        public static string companyName = "StandIn";
        public static string absoluteURL = string.Empty;
        public static int screenWidth = 1080;
        public static int screenHeight = 1920;
        public static float screenDpi = 420f;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static string deviceModel = "StandIn Phone";
        public static string deviceName = "standin";
        public static string operatingSystem = "Android OS 8.1.0 / API-27 (OPM1/standin)";
        public static int systemMemorySize = 3072;
        public static int graphicsMemorySize = 512;
        public static bool quitRequested;
        public static readonly List<string> openedUrls = new List<string>();

        // Set to use another folder for Application.persistentDataPath; null goes back to the default
        // (the env var GAME_DATA_PATH, else <base dir>/persistent).
        public static string persistentDataPath
        {
            get { return PersistentDataFolder(); }
            set { _persistentDataPath = value; }
        }

        internal static string PersistentDataFolder()
        {
            string path = _persistentDataPath;
            if (string.IsNullOrEmpty(path)) path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "persistent");
            Directory.CreateDirectory(path);
            return path;
        }

        // The folder every device of this machine shares (the sign-in stand-ins' local accounts); null goes back to the
        // default (the env var GAME_MACHINE_PATH, else <base dir>/machine).
        public static string machineDataPath
        {
            get
            {
                string path = _machineDataPath;
                if (string.IsNullOrEmpty(path)) path = Environment.GetEnvironmentVariable("GAME_MACHINE_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "machine");
                Directory.CreateDirectory(path);
                return path;
            }
            set { _machineDataPath = value; }
        }

        internal static string DataFolder()
        {
            return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }
    }

    // The stand-in's input: the host or a test says what is held, touched or where the mouse is; Input reads it.
    public static class InputFeed
    {
        private class KeyState
        {
            public bool held;
            public int changedAtFrame;
            public int seenAtFrame = -1;
        }

        private static readonly Dictionary<KeyCode, KeyState> s_Keys = new Dictionary<KeyCode, KeyState>();
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition;
        public static Vector3 acceleration = new Vector3(0f, 0f, -1f);

        static InputFeed()
        {
            Runner.Resetting += Clear;
        }

        public static void Press(KeyCode key) { Set(key, true); }
        public static void Release(KeyCode key) { Set(key, false); }
        public static void PressMouse(int button, Vector3 position) { mousePosition = position; Set(KeyCode.Mouse0 + button, true); }
        public static void ReleaseMouse(int button, Vector3 position) { mousePosition = position; Set(KeyCode.Mouse0 + button, false); }
        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
        public static void SetTouches(params Touch[] current)
        {
            touches.Clear();
            if (current != null) touches.AddRange(current);
        }

        public static void Clear()
        {
            s_Keys.Clear();
            s_Axes.Clear();
            touches.Clear();
            mousePosition = Vector3.zero;
        }

        private static void Set(KeyCode key, bool held)
        {
            KeyState state;
            if (!s_Keys.TryGetValue(key, out state))
            {
                state = new KeyState();
                s_Keys[key] = state;
            }
            if (state.held == held) return;
            state.held = held;
            state.changedAtFrame = Time.frameCount;
            state.seenAtFrame = -1;
        }

        // True on the first frame that asks after the change (the frame it was fed in or the next one), and
        // for every other call in that same frame.
        private static bool IsFresh(KeyState state)
        {
            int frame = Time.frameCount;
            if (frame > state.changedAtFrame + 1) return false;
            if (state.seenAtFrame == -1) state.seenAtFrame = frame;
            return state.seenAtFrame == frame;
        }

        internal static bool IsHeld(KeyCode key)
        {
            KeyState state;
            return s_Keys.TryGetValue(key, out state) && state.held;
        }

        internal static bool IsDown(KeyCode key)
        {
            KeyState state;
            return s_Keys.TryGetValue(key, out state) && state.held && IsFresh(state);
        }

        internal static bool IsUp(KeyCode key)
        {
            KeyState state;
            return s_Keys.TryGetValue(key, out state) && !state.held && IsFresh(state);
        }

        internal static float GetAxisValue(string axisName)
        {
            float value;
            return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }
}
