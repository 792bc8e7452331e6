/*
 * Bridges banner calls to a Java plugin through Unity's AndroidJavaObject interop. Every wrapper
 * first gets the plugin object from plugin_instance, then calls a Java method by name with its
 * arguments.
 */
using System.Collections;

using UnityEngine;

public class GCAdMobBannerAndroid
{
    /// <summary>
    /// Cached plugin object; null until first use, then reused by every later call.
    /// </summary>
    static private AndroidJavaObject s_plugin = null;

    /// <summary>
    /// Calls the Java class's static "instance" method only on first use; the temporary
    /// AndroidJavaClass is disposed by the using block, while the returned object is kept.
    /// </summary>
    static private AndroidJavaObject plugin_instance()
    {
        if(s_plugin == null)
        {
            using (AndroidJavaClass plugin = new AndroidJavaClass("com.dalratec.GCAdMobAndroid"))
            {
                s_plugin = plugin.CallStatic<AndroidJavaObject>("instance");
            }
        }

        return s_plugin;
    }

	public static void set_callback_handler(string target)
	{
		plugin_instance().Call("set_callback_object", target);
	}

	public static void init(string appId)
	{
		plugin_instance().Call("init_banner", appId);
	}

	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
	{
		// The enum is sent as its integer value, so the Java side must use the same numbering.
		plugin_instance().Call("banner_enable", refresh_frequency, (int)position);
	}

	public static void show_banner()
	{
		plugin_instance().Call("banner_show");
	}

	public static void hide_banner()
	{
		plugin_instance().Call("banner_hide");
	}

	public static void refresh_banner()
	{
		plugin_instance().Call("banner_next");
	}

	public static void destroy_banner()
	{
		plugin_instance().Call("banner_disable");
	}

    public static void create_platform_banner(Hashtable value_table)
    {
        // The Hashtable is serialized to a JSON string before it crosses the bridge.
        plugin_instance().Call("create_platform_banner", MiniJsonExtensions.to_json(value_table));
    }

    public static void use_smart_banners(bool enable)
    {
        plugin_instance().Call("use_smart_banners", enable);
    }
}
