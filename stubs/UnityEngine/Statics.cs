// Stand-in for the Unity engine's static services: Time (a fixed step a frame, so runs repeat), Application,
// Screen (a fixed size), Debug (a log sink), QualitySettings, Caching and the serialization attributes.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static int frames;
        static float levelLoadTime;

        public static float timeScale { get; set; } = 1f;
        public static int frameCount
        {
            get { return frames; }
        }
        public static float deltaTime
        {
            get { return StandIn.Engine.FrameTime * timeScale; }
        }
        public static float time
        {
            // Unlike Unity, time here ignores timeScale and realtimeSinceStartup is no wall clock;
            // if FrameTime were 0.02, frame 50 would read 1.0 for all three.
            get { return (float)(frames * (double)StandIn.Engine.FrameTime); }
        }
        public static float unscaledTime
        {
            get { return time; }
        }
        public static float realtimeSinceStartup
        {
            get { return time; }
        }
        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        internal static void Advance(float step)
        {
            frames++;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = time;
        }

        internal static void Reset()
        {
            frames = 0;
            levelLoadTime = 0f;
            timeScale = 1f;
        }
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
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        static string dataPath;

        public static bool isEditor { get; set; }
        public static bool isMobilePlatform { get; set; }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string identifier { get; set; } = "com.example.game";
        public static string companyName { get; set; } = "DefaultCompany";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Where the game keeps its files; the start program (or a test) sets it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null) dataPath = Path.Combine(Path.GetTempPath(), "unity-standin");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        /// <summary>The URLs the game asked to open, newest last.</summary>
        public static readonly System.Collections.Generic.List<string> OpenedUrls = new System.Collections.Generic.List<string>();

        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Records the URL instead of opening it, and Quit only sets QuitRequested, where Unity
        /// would open a browser or close the player.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            QuitRequested = true;
        }
    }


    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
    }


    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Caching
    {
        /// <summary>
        /// Clears nothing and reports success, where Unity empties its asset cache.
        /// </summary>
        public static bool ClearCache()
        {
            return true;
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        /// <summary>Where log lines go; none by default. Errors and exceptions also go to ErrorOutput.</summary>
        public static TextWriter Output;
        public static TextWriter ErrorOutput;

        public static readonly ILogger unityLogger = new Logger();

        static void Write(LogType type, object message)
        {
            if (!unityLogger.logEnabled) return;
            string line = type + ": " + message;
            if (Output != null) Output.WriteLine(line);
            if (ErrorOutput != null && (type == LogType.Error || type == LogType.Exception)) ErrorOutput.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }

    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

    }

}
