/*
 * Drives placement-based interstitials through the GCUpsightAndroid Java class, whose instance is
 * fetched on first use and cached in s_plugin. Unlike the other wrappers, every request and
 * readiness check names a placement. GCUpsightInterstitial splits request_interstitial into
 * cache_interstitial and show_interstitial, each passing a fixed flag, and forwards the remaining
 * calls unchanged.
 */
using System.Collections;

public class GCUpsightInterstitialAndroid
{
	private static UnityEngine.AndroidJavaObject s_plugin;
	
	private static UnityEngine.AndroidJavaObject plugin_instance()
	{
		if (s_plugin == null)
		{
			using (UnityEngine.AndroidJavaClass plugin_class = new UnityEngine.AndroidJavaClass("com.dalratec.GCUpsightAndroid")) 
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
	
	public static void init(string secret, string token)
	{
		// Both strings are passed to the Java init in this order.
		plugin_instance().Call("init", secret, token);
	}

	public static void request_interstitial(string placement, bool cache)
	{
		// The flag only chooses the Java method. For example, request_interstitial("menu", true)
		// calls cache_interstitial with "menu", while false calls show_interstitial with it.
		if(cache)
		{
			plugin_instance().Call("cache_interstitial", placement);
		}
		else 
		{
			plugin_instance().Call("show_interstitial", placement);
		}
	}
	
	public static bool has_cached_interstitial(string placement)
	{
		// Readiness is checked per placement, synchronously over JNI.
		return plugin_instance().Call<bool>("has_cached_interstitial", placement);
	}
	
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
		// The table reaches Java as a single JSON string.
		string hashtable_json_string = MiniJsonExtensions.to_json(value_table);
		plugin_instance().Call("create_platform_interstitial", hashtable_json_string);
	}
}

// same IOS C# interface so that we don't have to change class name based on platform
public class GCUpsightInterstitial
{
	public static void set_callback_handler(string target)
	{
		GCUpsightInterstitialAndroid.set_callback_handler(target);
	}

	public static void init(string secret, string token)
	{
		GCUpsightInterstitialAndroid.init(secret, token);
	}

	public static void cache_interstitial(string placement)
	{
		// Passing true makes request_interstitial use the Java cache_interstitial call.
		GCUpsightInterstitialAndroid.request_interstitial(placement, true);
	}

	public static void show_interstitial(string placement)
	{
		// Passing false makes request_interstitial use the Java show_interstitial call.
		GCUpsightInterstitialAndroid.request_interstitial(placement, false);
	}

	public static bool has_cached_interstitial(string placement)
	{
		return GCUpsightInterstitialAndroid.has_cached_interstitial(placement);
	}

	public static void unpaused()
	{
		GCUpsightInterstitialAndroid.unpaused();
	}

	public static void stop()
	{
		GCUpsightInterstitialAndroid.stop();
	}

	public static void destroy()
	{
		GCUpsightInterstitialAndroid.destroy();
	}

	public static void create_platform_interstitial(System.Collections.Hashtable value_table)
	{
		GCUpsightInterstitialAndroid.create_platform_interstitial(value_table);
	}
}
