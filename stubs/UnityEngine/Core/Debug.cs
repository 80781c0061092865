// Stand-in for UnityEngine's Debug (engine not available here): log lines written through Engine.Log.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes log lines; warnings and errors carry a prefix.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Log(Text(message));
        }

        public static void LogWarning(object message)
        {
            Engine.Log("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Engine.Log("Error: " + Text(message));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Engine.Log("Exception: " + exception);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
