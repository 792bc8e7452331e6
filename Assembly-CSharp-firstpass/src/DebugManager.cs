/*
 * Debug logging front end built on conditional compilation: calls to the log and assert methods
 * are dropped unless UNITY_EDITOR or DEBUG is defined. The log level lives in a static field and
 * is pushed to LoggerUtilities each time it is set. internal_log appends the caller's Type::Method
 * name to each message, raises OnLogEvent, then forwards the text to LoggerUtilities. A failed
 * assert ends in DeviceUtilities.fatal_assert.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class DebugManager
{
    private static LogLevel s_log_level = LogLevel.LogNone;
    private static Action<LogLevel, string> s_on_log_event;

    public static event Action<LogLevel, string> OnLogEvent
    {
        add { s_on_log_event += value; }
        remove { s_on_log_event -= value; }
    }


    public static LogLevel LogLevel
    {
        get { return s_log_level; }
        // Setting the level forwards it to LoggerUtilities so both hold the same value; the getter
        // reads only the local field.
        set
        {
            s_log_level = value;
            LoggerUtilities.set_log_level(s_log_level);
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
    public static void log(LogLevel level, object message, UnityEngine.Object context = null)
    {
        internal_log(level, message, context);
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
    private static void internal_log(LogLevel level, object message, UnityEngine.Object context = null, int stack_unwinds = 2)
    {
        // With the default of 2, get_qualified_function_name reads frame 3: frame 0 is itself, 1
        // is internal_log, 2 is the public wrapper that called it, so 3 is that wrapper's caller.
        string string_msg = message + "\n" + get_qualified_function_name(stack_unwinds);

        if (s_on_log_event != null)
        {
            s_on_log_event(level, string_msg);
        }

        LoggerUtilities.log_msg(level, string_msg, context);
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
    public static void log_verbose(object message, UnityEngine.Object context = null)
    {
        internal_log(LogLevel.LogVerbose, message, context);
    }

    [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
    public static void log_debug(object message, UnityEngine.Object context = null)
    {
        internal_log(LogLevel.LogDebug, message, context);
    }

    [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
    public static void log_warning(object message, UnityEngine.Object context = null)
    {
        internal_log(LogLevel.LogWarning, message, context);
    }

    [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
    public static void log_error(object message, UnityEngine.Object context = null)
    {
        internal_log(LogLevel.LogError, message, context);
    }

    [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
    public static void assert(bool test_value, object error_message = null, UnityEngine.Object context_object = null)
    {
        if (!test_value)
        {
            string message = null;
            if (error_message != null)
            {
                message = error_message.ToString();
            }

            // A null message, or an object whose ToString returns empty, falls back to a fixed
            // text before the fatal call.
            if (string.IsNullOrEmpty(message))
            {
                message = "Debug Assertion Failed!";
            }

            DeviceUtilities.fatal_assert(message);
        }
    }

    private static string get_function_name(int num_stack_rewinds = 0)
    {
        var st = new System.Diagnostics.StackTrace(); //Create a StackTrace based on current execution state
        var sf = st.GetFrame(1 + num_stack_rewinds); //1 rewind to go past get_function_name , then as many other rewinds as asked for.
        return sf.GetMethod().Name;
    }

    private static string get_qualified_function_name(int num_stack_rewinds = 0)
    {
        var st = new System.Diagnostics.StackTrace(); //Create a StackTrace based on current execution state
        var sf = st.GetFrame(1 + num_stack_rewinds); //1 rewind to go past get_qualified_function_name , then as many other rewinds as asked for.
        var method = sf.GetMethod();
        // Produces text such as IAPManager::Start, using the declaring type's short name without
        // its namespace.
        return method.DeclaringType.Name + "::" + method.Name;
    }
}
