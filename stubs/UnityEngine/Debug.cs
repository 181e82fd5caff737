// Stand-in for the Unity engine's Debug (UnityEngine): log lines written to the console.
using System;

namespace UnityEngine {
    public static class Debug {
        public static void Log(object message) {
            Write(null, message);
        }

        /// <summary>
        /// The context argument is ignored here; Unity uses it to link the logged message to that
        /// object in the Editor Console.
        /// </summary>
        public static void Log(object message, Object context) {
            Write(null, message);
        }

        public static void LogWarning(object message) {
            Write("Warning: ", message);
        }

        public static void LogWarning(object message, Object context) {
            Write("Warning: ", message);
        }

        public static void LogError(object message) {
            Write("Error: ", message);
        }

        public static void LogError(object message, Object context) {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception) {
            // With where it was thrown, as the engine's log shows the stack trace.
            Write("Error: ", exception == null ? null : exception.GetType().Name + ": " + exception.Message
                + (exception.StackTrace == null ? "" : "\n  " + exception.StackTrace.Split('\n')[0].Trim()));
        }

        public static void LogException(Exception exception, Object context) {
            LogException(exception);
        }

        private static void Write(string prefix, object message) {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix + text);
        }
    }
}
