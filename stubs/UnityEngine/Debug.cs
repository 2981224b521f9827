// Stand-in for the game engine's Debug and UnityException (UnityEngine): log lines printed through the host.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Print(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            EngineHost.Print("warning: " + message);
        }

        public static void LogError(object message)
        {
            EngineHost.Print("error: " + message);
        }
    }

    public class UnityException : System.Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }
}
