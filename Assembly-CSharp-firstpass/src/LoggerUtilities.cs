/*
 * The writing end of DebugManager's logging. It keeps its own copy of the log level, which
 * DebugManager pushes each time the level is set, and writes each message at or above that level
 * through the engine's Debug.Log, Debug.LogWarning or Debug.LogError. At LogNone nothing is
 * written.
 */
using UnityEngine;

public class LoggerUtilities
{
    private static LogLevel s_log_level = LogLevel.LogNone;

    public static void set_log_level(LogLevel level)
    {
        s_log_level = level;
    }

    public static void log_msg(LogLevel level, string message, Object context)
    {
        // LogNone is the highest level, so it filters out everything and is never written itself.
        if (level < s_log_level || level == LogLevel.LogNone)
        {
            return;
        }

        switch (level)
        {
            case LogLevel.LogWarning:
                Debug.LogWarning(message, context);
                break;

            case LogLevel.LogError:
                Debug.LogError(message, context);
                break;

            default:
                Debug.Log(message, context);
                break;
        }
    }
}
