// Stand-in for UnityEngine.Debug (Unity is not available here): everything prints to the console.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger
    {
        void Log(object message);
        void Log(string tag, object message);
    }

    public static class Debug
    {
        sealed class ConsoleLogger : ILogger
        {
            public void Log(object message) { Write(LogType.Log, message); }
            public void Log(string tag, object message) { Write(LogType.Log, tag + ": " + message); }
        }

        /// <summary>Every line logged, in order; the host may read or clear it.</summary>
        public static event Action<LogType, string> Logged;
        public static readonly ILogger logger = new ConsoleLogger();
        public static ILogger unityLogger { get { return logger; } }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string line = type == LogType.Log ? text : type + ": " + text;
            Console.WriteLine(line);
            Logged?.Invoke(type, text);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context argument is ignored here; Unity uses it to highlight that object in the
        /// Editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
        /// <summary>
        /// These draw calls do nothing and Break only logs a line, whereas Unity draws in the Scene
        /// view and pauses the Editor.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void Break() { Write(LogType.Log, "Debug.Break"); }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
