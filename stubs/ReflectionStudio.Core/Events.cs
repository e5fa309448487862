// Stand-in for the host shell's tracing and status events (ReflectionStudio.Core): errors go to
// standard error, status messages to standard output.
using System;

namespace ReflectionStudio.Core.Events
{
    public enum StatusEventType
    {
        Start,
        Doing,
        Successed
    }

    public static class Tracer
    {
        public static void Error(string text, Exception ex)
        {
            Console.Error.WriteLine(ex.Message + Environment.NewLine + text);
        }
    }

    public class EventDispatcher
    {
        public static readonly EventDispatcher Instance = new EventDispatcher();

        public void RaiseStatus(string text, StatusEventType type)
        {
            Console.WriteLine(type + ": " + text);
        }
    }
}
