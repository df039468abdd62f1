// Stand-in for Unity's Debug and its logger: writes to the console and to UnityHost.Log while logEnabled.
using System;

namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger unityLogger { get; } = new Logger();

        static void Write(string kind, object message)
        {
            if (!unityLogger.logEnabled)
            {
                return;
            }
            string line = kind + message;
            UnityHost.Log.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write(string.Empty, message);
        }

        /// <summary>
        /// The context object is ignored here; in Unity it only links the console entry to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(string.Empty, message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }
    }
}
