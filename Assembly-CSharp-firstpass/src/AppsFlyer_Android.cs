/*
 * Forwards calls to static methods of a Java plugin class through Unity's Android bridge, creating
 * the class handle on first use and reusing it afterwards.
 */
using UnityEngine;

public class AppsFlyer_Android
{
    /// <summary>
    /// Cached so the Java class is looked up only once; PluginInstance returns it typed as its base
    /// class, AndroidJavaObject.
    /// </summary>
    private static AndroidJavaClass s_plugin_class;

    private static AndroidJavaObject PluginInstance
    {
        get
        {
            if (s_plugin_class == null)
            {
                s_plugin_class = new AndroidJavaClass("com.dalratec.GCAppsFlyer");
            }

            return s_plugin_class;
        }
    }

    /// <summary>
    /// CallStatic calls the Java static method by its name, so the method names and argument order
    /// here must match the plugin's.
    /// </summary>
    public static void initialize(string app_id, string advertiser_id)
    {
        PluginInstance.CallStatic("initialize", new object[] { app_id, advertiser_id });
    }

    public static void track_event(string event_name, string event_value)
    {
        PluginInstance.CallStatic("track_event", new object[] { event_name, event_value });
    }
}
