// Stand-in for Unity's engine: Debug writes to the console, and GUILayout.Button answers the click that the caller names.
using System;
using Object = UnityEngine.Object;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message, Object context)
        {
            Console.WriteLine(Format(message, context));
        }

        public static void LogError(object message, Object context)
        {
            Console.Error.WriteLine("Error: " + Format(message, context));
        }

        public static void LogException(Exception exception, Object context)
        {
            Console.Error.WriteLine("Exception: " + Format(exception, context));
        }

        private static string Format(object message, Object context)
        {
            return $"{message} ({context.name})";
        }
    }

    public static class GUILayout
    {
        // the button that the user clicks; the button that it names uses the click up
        public static string clicked;

        public static bool Button(string text)
        {
            if (text != clicked)
                return false;
            clicked = null;
            return true;
        }
    }
}
