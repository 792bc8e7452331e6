/*
 * Drives interstitial ads through the same Java class that GCInMobiBannerAndroid uses, with its
 * own cached handle in s_plugin. GCInMobiInterstitial mirrors every method and forwards each call
 * unchanged, giving callers a fixed class name. Interstitial calls use their own Java names, such
 * as init_interstitial and unpaused_interstitial, and settings tables are sent as JSON strings.
 */
using System.Collections;

public class GCInMobiInterstitialAndroid
{
	private static UnityEngine.AndroidJavaObject s_plugin;
	
	/// <summary>
	/// The first call fetches the object and later calls reuse it. If instance yields null, the
	/// field stays null, and the following Call throws NullReferenceException.
	/// </summary>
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
		plugin_instance().Call("enable_sdk_logging");
	}

	public static void enable_test_mode()
	{
		plugin_instance().Call("enable_test_mode");
	}

	public static void init(string appId)
	{
		plugin_instance().Call("init_interstitial", appId);
	}

	public static void request_interstitial(bool cache)
	{
		// The cache flag is forwarded as a Java boolean; what true or false does is decided on the
		// Java side.
		plugin_instance().Call("request_interstitial", cache);
	}

	public static bool has_cached_interstitial()
	{
		// A synchronous JNI call, so the answer comes straight from Java each time with no caching
		// in C#.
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
		plugin_instance().Call("create_platform_interstitial", hashtable_json_string);
	}
}

// same IOS C# interface so that we don't have to change class name based on platform
public class GCInMobiInterstitial
{
	/// <summary>
	/// Each facade method calls GCInMobiInterstitialAndroid with identical arguments and returns
	/// its result unchanged.
	/// </summary>
	public static void set_callback_handler(string target)
	{
		GCInMobiInterstitialAndroid.set_callback_handler(target);
	}

	public static void enable_sdk_logging()
	{
		GCInMobiInterstitialAndroid.enable_sdk_logging();
	}

	public static void enable_test_mode()
	{
		GCInMobiInterstitialAndroid.enable_test_mode();
	}

	public static void init(string appId)
	{
		GCInMobiInterstitialAndroid.init(appId);
	}

	public static void request_interstitial(bool cache)
	{
		GCInMobiInterstitialAndroid.request_interstitial(cache);
	}

	public static bool has_cached_interstitial()
	{
		return GCInMobiInterstitialAndroid.has_cached_interstitial();
	}

	public static void unpaused()
	{
		GCInMobiInterstitialAndroid.unpaused();
	}

	public static void stop()
	{
		GCInMobiInterstitialAndroid.stop();
	}

	public static void destroy()
	{
		GCInMobiInterstitialAndroid.destroy();
	}

	public static void create_platform_interstitial(System.Collections.Hashtable value_table)
	{
		GCInMobiInterstitialAndroid.create_platform_interstitial(value_table);
	}
}
