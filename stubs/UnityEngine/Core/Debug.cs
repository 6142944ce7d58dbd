// Part of the stand-in for the Unity engine: Debug (a line to stdout; errors and exceptions to stderr).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Text(message)); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
