// Stand-in for UnityEngine.Debug and UnityEngine.ILogger (Unity engine): working log to standard output.
using System;

namespace UnityEngine
{
    public interface ILogger
    {
        /// <summary>
        /// Only logEnabled is declared in this stub; Unity's ILogger also has filterLogType,
        /// logHandler and the Log methods.
        /// </summary>
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        static readonly Logger logger = new Logger();
        static readonly object writeLock = new object();

        public static ILogger unityLogger { get { return logger; } }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("[Warning] ", message); }
        public static void LogError(object message) { Write("[Error] ", message); }

        public static void LogFormat(string format, params object[] args) { Write("", Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write("[Warning] ", Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("[Error] ", Format(format, args)); }

        // Lines are not drawn anywhere.
        public static void DrawLine(Vector3 start, Vector3 end) { }

        // Logs an exception caught from project code as Unity does: type, message and the first stack lines.
        internal static void LogCaught(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string text = e.GetType().Name + ": " + e.Message;
            if (e.StackTrace != null)
            {
                int shown = 0;
                foreach (string line in e.StackTrace.Split('\n'))
                {
                    string trimmed = line.Trim();
                    if (trimmed.Length == 0 || trimmed.StartsWith("at System.Reflection.")) continue;
                    text += "\n  " + trimmed;
                    if (++shown == 3) break;
                }
            }
            Write("[Error] ", text);
        }

        internal static void ResetLogger() { logger.logEnabled = true; }

        static string Format(string format, object[] args)
        {
            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format + " " + string.Join(" ", args ?? new object[0]);
            }
        }

        static void Write(string prefix, object message)
        {
            if (!logger.logEnabled) return;
            string text = message == null || (message is Object o && !o) ? "Null" : message.ToString();
            // Each message is one line on standard output, with a text prefix for its kind. Unity
            // instead sends messages with their log type to the Console and the player log.
            lock (writeLock) Console.Out.WriteLine(prefix + text);
        }
    }
}
