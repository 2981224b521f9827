using UnityEngine;

/// <summary>
/// The game's log: a type of "warning" or "error" logs at that level, anything else as a message.
/// </summary>
public static class DebugConsole
{
    public static void Log(string text)
    {
        Debug.Log(text);
    }

    public static void Log(string text, string type)
    {
        if (type == "warning")
        {
            Debug.LogWarning(text);
        }
        else if (type == "error")
        {
            Debug.LogError(text);
        }
        else
        {
            Debug.Log(text);
        }
    }
}
