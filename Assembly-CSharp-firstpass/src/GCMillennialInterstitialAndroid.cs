/*
 * Drives interstitial ads through the GCMillennialAndroid Java class, whose instance is fetched
 * lazily into this class's own s_plugin. GCMillennialInterstitial forwards every call unchanged,
 * so callers have one class name to use. Requests take a cache flag, and readiness is read back
 * with a blocking bool call. The lifecycle hooks unpaused, stop and destroy map to Java methods of
 * similar names.
 */
using System.Collections;

public class GCMillennialInterstitialAndroid
{
	private static UnityEngine.AndroidJavaObject s_plugin;
	
	private static UnityEngine.AndroidJavaObject plugin_instance()
	{
		if (s_plugin == null)
		{
			// The Java class handle is disposed right after instance returns; only the returned
			// object is kept.
			using (UnityEngine.AndroidJavaClass plugin_class = new UnityEngine.AndroidJavaClass("com.dalratec.GCMillennialAndroid")) 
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
		plugin_instance().Call("enable_sdk_logging");
	}
	
	public static void init(string appId)
	{
		plugin_instance().Call("init_interstitial", appId);
	}
	
	public static void request_interstitial(bool cache)
	{
		plugin_instance().Call("request_interstitial", cache);
	}
	
	public static bool has_cached_interstitial()
	{
		// Returns whatever Java reports at call time; nothing is stored in C#.
		return plugin_instance().Call<bool>("has_cached_interstitial");
	}
	
	// no back_button_pressed on android
	
	public static void unpaused()
	{
		plugin_instance().Call("unpaused_interstitial");
	}
	
	public static void stop()
	{
		plugin_instance().Call("stop");
	}
	
	public static void destroy()
	{
		plugin_instance().Call("destroy");
	}

	public static void create_platform_interstitial(System.Collections.Hashtable value_table)
	{
		string hashtable_json_string = MiniJsonExtensions.to_json(value_table);
		// Java is handed one JSON string built from the table, not the table itself.
		plugin_instance().Call("create_platform_interstitial", hashtable_json_string);
	}
}

// same IOS C# interface so that we don't have to change class name based on platform
public class GCMillennialInterstitial
{
	/// <summary>
	/// Each facade method calls GCMillennialInterstitialAndroid with identical arguments.
	/// </summary>
	public static void set_callback_handler(string target)
	{
		GCMillennialInterstitialAndroid.set_callback_handler(target);
	}

	public static void enable_sdk_logging()
	{
		GCMillennialInterstitialAndroid.enable_sdk_logging();
	}

	public static void init(string appId)
	{
		GCMillennialInterstitialAndroid.init(appId);
	}

	public static void request_interstitial(bool cache)
	{
		GCMillennialInterstitialAndroid.request_interstitial(cache);
	}

	public static bool has_cached_interstitial()
	{
		return GCMillennialInterstitialAndroid.has_cached_interstitial();
	}

	public static void unpaused()
	{
		GCMillennialInterstitialAndroid.unpaused();
	}

	public static void stop()
	{
		GCMillennialInterstitialAndroid.stop();
	}

	public static void destroy()
	{
		GCMillennialInterstitialAndroid.destroy();
	}

	public static void create_platform_interstitial(System.Collections.Hashtable value_table)
	{
		GCMillennialInterstitialAndroid.create_platform_interstitial(value_table);
	}
}
