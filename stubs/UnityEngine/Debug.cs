// Stand-in for Unity's Debug: log lines go to standard output.
using System;

namespace UnityEngine
{
    public class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(Format(message));
        }

        public static void LogWarning(object message)
        {
            // Unity records warnings and errors as separate log types; here the prefix in the text
            // is all that marks them.
            Console.WriteLine("Warning: " + Format(message));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + Format(message));
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }

        static string Format(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
