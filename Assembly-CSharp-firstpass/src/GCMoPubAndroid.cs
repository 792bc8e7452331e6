/// <summary>
/// Drives interstitial ads through the GCMoPubAndroid Java class, whose instance is fetched on
/// first use and cached in s_plugin. GCMoPubInterstitial forwards each call to it unchanged. Unlike
/// the other interstitial wrappers, it adds set_auto_cache_interstitials and has no Hashtable-based
/// creation call.
/// </summary>
public class GCMoPubInterstitialAndroid
{
	private static UnityEngine.AndroidJavaObject s_plugin;
	
	private static UnityEngine.AndroidJavaObject plugin_instance()
	{
		if (s_plugin == null)
		{
			// GCMoPubBannerAndroid looks up this same Java class separately and caches its own
			// handle.
			using (UnityEngine.AndroidJavaClass plugin_class = new UnityEngine.AndroidJavaClass("com.dalratec.GCMoPubAndroid")) 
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

	public static void init(string appId)
	{
		plugin_instance().Call("init_interstitial", appId);
	}
	
	public static void set_auto_cache_interstitials(bool cache)
	{
		// The flag is passed through as a Java boolean, and request_interstitial still passes its
		// own cache flag on each call.
		plugin_instance().Call("set_auto_cache_interstitials", cache);
	}
	
	public static void request_interstitial(bool cache)
	{
		plugin_instance().Call("request_interstitial", cache);
	}
	
	public static bool has_cached_interstitial()
	{
		return plugin_instance().Call<bool>("has_cached_interstitial");
	}
	
	public static void unpaused()
	{
		plugin_instance().Call("unpaused_interstitial");
	}

	// no back_button_pressed on android
	
	public static void stop()
	{
		plugin_instance().Call("stop");
	}
	
	public static void destroy()
	{
		plugin_instance().Call("destroy");
	}

	// no custom fields allowed on android
}

// same IOS C# interface so that we don't have to change class name based on platform
public class GCMoPubInterstitial
{
	/// <summary>
	/// Mirrors GCMoPubInterstitialAndroid method for method, forwarding identical arguments.
	/// </summary>
	public static void set_callback_handler(string target)
	{
		GCMoPubInterstitialAndroid.set_callback_handler(target);
	}

	public static void init(string appId)
	{
		GCMoPubInterstitialAndroid.init(appId);
	}

	public static void set_auto_cache_interstitials(bool cache)
	{
		GCMoPubInterstitialAndroid.set_auto_cache_interstitials(cache);
	}

	public static void request_interstitial(bool cache)
	{
		GCMoPubInterstitialAndroid.request_interstitial(cache);
	}

	public static bool has_cached_interstitial()
	{
		return GCMoPubInterstitialAndroid.has_cached_interstitial();
	}

	public static void unpaused()
	{
		GCMoPubInterstitialAndroid.unpaused();
	}

	public static void stop()
	{
		GCMoPubInterstitialAndroid.stop();
	}

	public static void destroy()
	{
		GCMoPubInterstitialAndroid.destroy();
	}
}
