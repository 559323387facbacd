// Stand-in for the Unity engine (not the real engine): Time, Debug, Application, Screen, Cursor, TouchScreenKeyboard and enums.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float scale = 1;
        public static float deltaTime { get; private set; } = EngineHost.FrameTime;
        public static float unscaledDeltaTime { get; private set; } = EngineHost.FrameTime;
        /// <summary>
        /// Equal to deltaTime here, while Unity gives a smoothed average of recent frame times.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        internal static double exact, unscaledExact;   // kept in double so waits of N frames stay exact
        public static float time => (float)exact;
        public static float unscaledTime => (float)unscaledExact;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        internal static float levelLoadTime;
        /// <summary>
        /// Follows time directly here, while Unity advances fixedTime in steps of fixedDeltaTime.
        /// </summary>
        public static float fixedTime => time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get { return scale; } set { scale = Math.Max(0, value); } }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        /// <summary>
        /// Each frame advances game time by the fixed EngineHost.FrameTime, whatever the wall clock
        /// did, while Unity measures the real frame time and caps it at maximumDeltaTime, a value
        /// this stub never applies; for example, at a scale of 0.5 a frame time of 0.02 adds 0.01
        /// to time and 0.02 to unscaledTime.
        /// </summary>
        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = EngineHost.FrameTime;
            deltaTime = EngineHost.FrameTime * scale;
            exact += (double)EngineHost.FrameTime * scale;
            unscaledExact += EngineHost.FrameTime;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(object message);
        void Log(LogType logType, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public void Log(object message) { Log(LogType.Log, message); }
        public void Log(LogType logType, object message)
        {
            if (!logEnabled) return;
            string text = message == null ? "Null" : message.ToString();
            // filterLogType is not checked here, so every log type is printed and raised, while
            // Unity's Logger drops types above its filter.
            Console.Out.WriteLine(logType == LogType.Log ? text : logType + ": " + text);
            Application.Raise(text, "", logType);
        }
        public void LogWarning(string tag, object message) { Log(LogType.Warning, tag + ": " + message); }
        public void LogError(string tag, object message) { Log(LogType.Error, tag + ": " + message); }
        public void LogException(Exception exception)
        {
            if (!logEnabled) return;
            Console.Out.WriteLine(exception.ToString());
            Application.Raise(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        public static ILogger logger => unityLogger;
        public static bool isDebugBuild => true;
        public static void Log(object message) { unityLogger.Log(LogType.Log, message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { unityLogger.Log(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { unityLogger.Log(LogType.Error, message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { unityLogger.LogException(exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) unityLogger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) unityLogger.Log(LogType.Assert, message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) { }
        /// <summary>
        /// Does nothing here, while Unity pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hugarian = 18, Hungarian = 18,
        Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
        Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        internal static void ClearHandlers() { logMessageReceived = null; logMessageReceivedThreaded = null; }
        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            try
            {
                logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
                if (Thread.CurrentThread.ManagedThreadId == Runtime.mainThreadId) logMessageReceived?.Invoke(condition, stackTrace, type);
            }
            catch (Exception e) { Console.Out.WriteLine("Exception in a log handler: " + e); }
        }

        public static SystemLanguage systemLanguage => EngineHost.Language;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isFocused => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// The working directory stands in for every data path here, while Unity uses
        /// platform-specific folders.
        /// </summary>
        public static string persistentDataPath => Directory.GetCurrentDirectory();
        public static string dataPath => Directory.GetCurrentDirectory();
        public static string streamingAssetsPath => Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
        public static string temporaryCachePath => Path.GetTempPath();
        public static string version => "1.0";
        public static string productName => "Football";
        public static string identifier => "com.football.game";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static void Quit() { EngineHost.Quit(); }
        /// <summary>
        /// The exit code is ignored here, while Unity passes it to the operating system.
        /// </summary>
        public static void Quit(int exitCode) { EngineHost.Quit(); }
        /// <summary>
        /// Opens nothing in this stub, unlike Unity, which opens the link in the system's default
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi => 96;
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// The new size takes effect at once here, while Unity applies it after the current frame.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7, NintendoNetworkAccount = 8, Social = 9, Search = 10 }
    public class TouchScreenKeyboard
    {
        public enum Status { Visible = 0, Done = 1, Canceled = 2, LostFocus = 3 }
        public static bool hideInput { get; set; }
        /// <summary>
        /// Always false here, and Open only returns an object holding the text without showing any
        /// keyboard.
        /// </summary>
        public static bool isSupported => false;
        public static bool visible => false;
        public string text { get; set; } = "";
        public bool active { get; set; }
        public bool done => status == Status.Done;
        public Status status { get; set; } = Status.Visible;
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
        {
            return new TouchScreenKeyboard { text = text ?? "", active = true };
        }
    }
}
