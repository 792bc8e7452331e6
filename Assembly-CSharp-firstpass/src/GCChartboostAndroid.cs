/// <summary>
/// GCChartboostInterstitial is the facade that callers use, and each of its methods forwards to
/// GCChartboostInterstitialAndroid. That class fetches a Java object once through the static
/// "instance" method, caches it in s_plugin and invokes named Java methods on it. Hashtable
/// settings are serialized to JSON before they are sent. GCChartboostInterstitialEditor adds
/// do-nothing more-apps methods on top of DefaultInterstitialWrapper.
/// </summary>
public class GCChartboostInterstitial
{
	public static void set_callback_handler(string target)
	{
		GCChartboostInterstitialAndroid.set_callback_handler(target);
	}
	
	public static void init(string appId, string appSignature)
	{
		GCChartboostInterstitialAndroid.init(appId, appSignature);
	}

	public static void request_interstitial(bool cache)
	{
		GCChartboostInterstitialAndroid.request_interstitial(cache);
	}

	public static bool has_cached_interstitial()
	{
		return GCChartboostInterstitialAndroid.has_cached_interstitial();
	}

	// Android only right now
	public static void request_more_apps(bool cache)
	{
		// The flag only picks between the Java cache_more_apps and show_more_apps calls; it is not
		// passed on.
		if (cache) 
		{
			GCChartboostInterstitialAndroid.cache_more_apps();
		}
		else 
		{
			GCChartboostInterstitialAndroid.show_more_apps();
		}
	}

	public static bool has_cached_more_apps()
	{
		return GCChartboostInterstitialAndroid.has_cached_more_apps();
	}
	
	// Android
	public static void back_button_pressed()
	{
		GCChartboostInterstitialAndroid.back_button_pressed();		
	}
	
	public static void stop()
	{
		GCChartboostInterstitialAndroid.stop();
	}

	public static void destroy()
	{
		GCChartboostInterstitialAndroid.destroy();
	}

	public static void unpaused()
	{
		GCChartboostInterstitialAndroid.unpaused();
	}

	public static void create_platform_interstitial(System.Collections.Hashtable value_table)
	{
		GCChartboostInterstitialAndroid.create_platform_interstitial(value_table);
	}

	public static void enable_sdk_logging()
	{
		GCChartboostInterstitialAndroid.enable_sdk_logging();
	}
}

public class GCChartboostInterstitialAndroid
{
	/// <summary>
	/// Null until the first call. After that it holds the Java object that all the methods below
	/// share.
	/// </summary>
	private static UnityEngine.AndroidJavaObject s_plugin;

	private static UnityEngine.AndroidJavaObject plugin_instance()
	{
		if (s_plugin == null)
		{
			// The class handle is only needed to fetch the instance, so using disposes it at once
			// while the returned object stays referenced in s_plugin. If instance returns null,
			// s_plugin stays null and the next call tries again.
			using (UnityEngine.AndroidJavaClass pluginClass = new UnityEngine.AndroidJavaClass("com.dalratec.GCChartboostAndroid")) 
			{
				s_plugin = pluginClass.CallStatic<UnityEngine.AndroidJavaObject>("instance");
			}
		}

		return s_plugin;
	}
	
	public static void set_callback_handler(string target) 
	{
		plugin_instance().Call("set_callback_object", target);
	}
	
	public static void init(string appId, string appSignature)
	{
	}
	
	public static void request_interstitial(bool cache)
	{
		plugin_instance().Call("request_interstitial", cache);
	}
	
	public static bool has_cached_interstitial()
	{
		// Call<bool> is a synchronous JNI call, so the result reflects the Java side's state at
		// the moment of the call.
		return plugin_instance().Call<bool>("has_cached_interstitial");
	}
	
	public static void cache_more_apps()
	{
		plugin_instance().Call("cache_more_apps");
	}
	
	public static void show_more_apps()
	{
		plugin_instance().Call("show_more_apps");
	}
	
	public static bool has_cached_more_apps()
	{
		return plugin_instance().Call<bool>("has_cached_more_apps");
	}
	
	public static void back_button_pressed()
	{
		plugin_instance().Call("back_button_pressed");
	}
	
	public static void stop()
	{
		plugin_instance().Call("stop");
	}
	
	public static void destroy()
	{
		plugin_instance().Call("destroy");
	}
	
	public static void unpaused()
	{
		plugin_instance().Call("unpaused_interstitial");
	}
	
	public static void create_platform_interstitial(System.Collections.Hashtable value_table)
	{
		// Java receives the settings as one JSON string built from the Hashtable, not the table
		// itself.
		string hashtable_json_string = MiniJsonExtensions.to_json(value_table);
		plugin_instance().Call("create_platform_interstitial", hashtable_json_string);
	}

	public static void enable_sdk_logging()
	{
		plugin_instance().Call("enable_sdk_logging");
	}
}

/// <summary>
/// Do-nothing versions of the more-apps calls, added to what DefaultInterstitialWrapper provides;
/// has_cached_more_apps always reports false.
/// </summary>
public class GCChartboostInterstitialEditor : DefaultInterstitialWrapper
{
	public static void cache_more_apps()
	{
	}
	
	public static void show_more_apps()
	{
	}
	
	public static bool has_cached_more_apps()
	{
		return false;
	}
}
