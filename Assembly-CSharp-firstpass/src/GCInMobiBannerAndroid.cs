/*
 * Drives banner ads through a Java object returned by the static instance method of the
 * GCInMobiAndroid Java class, fetched on first use and cached in s_plugin. Each C# call maps to a
 * differently named Java method; for example, create_banner calls banner_enable and refresh_banner
 * calls banner_next. GCInMobiInterstitialAndroid looks up the same Java class separately into its
 * own field.
 */
using System.Collections;

public class GCInMobiBannerAndroid
{
	private static UnityEngine.AndroidJavaObject s_plugin;
	
	private static UnityEngine.AndroidJavaObject plugin_instance()
	{
		if (s_plugin == null)
		{
			using (UnityEngine.AndroidJavaClass plugin_class = new UnityEngine.AndroidJavaClass("com.dalratec.GCInMobiAndroid")) 
			{
				s_plugin = plugin_class.CallStatic<UnityEngine.AndroidJavaObject>("instance");
			}
		}
		
		return s_plugin;
	}
	
	public static void set_callback_handler(string target)
	{
		plugin_instance().Call("set_callback_object", target);
	}
	
	public static void enable_sdk_logging()
	{
		plugin_instance().Call("enable_sdk_logging_banner");
	}
	
	public static void enable_test_mode()
	{
		plugin_instance().Call("enable_test_mode");
	}
	
	public static void init(string appId)
	{
		plugin_instance().Call("init_banner", appId);
	}
	
	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
	{
		// The enum is sent as its int value, so the order of AdSystemBannerPosition is part of the
		// contract with Java.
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

	public static void create_platform_banner(System.Collections.Hashtable value_table)
	{
		string hashtable_json_string = MiniJsonExtensions.to_json(value_table);
		plugin_instance().Call("create_platform_banner", hashtable_json_string);
	}
}
