/// <summary>
/// GCFyberInterstitial is the facade, and it forwards every call to GCFyberInterstitialAndroid.
/// That class lazily fetches a Java object and invokes named methods on it. Its init builds two
/// file paths under Unity's streaming assets folder and hands them to Java together with the app
/// id, token and user id. Several lifecycle calls and test mode are empty on this side, as their
/// comments note. GCFyberInterstitialEditor adds empty versions of the calls with custom signatures
/// to DefaultInterstitialWrapper.
/// </summary>
public class GCFyberInterstitial
{
	public static void set_callback_handler(string target)
	{
		GCFyberInterstitialAndroid.set_callback_handler(target);
	}
	
	public static void init(string app_id, string security_token, string user_id)
	{
		GCFyberInterstitialAndroid.init(app_id, security_token, user_id);
	}

	public static void show_interstitial (string placement)
	{
		GCFyberInterstitialAndroid.show_interstitial(placement);
	}

	public static void unpaused()
	{
		GCFyberInterstitialAndroid.unpaused();
	}
	
	public static void stop()
	{
		GCFyberInterstitialAndroid.stop();
	}
	
	public static void destroy()
	{
		GCFyberInterstitialAndroid.destroy();
	}
	
	public static void enable_sdk_logging()
	{
		GCFyberInterstitialAndroid.enable_sdk_logging();
	}
	
	public static void enable_test_mode()
	{
		GCFyberInterstitialAndroid.enable_test_mode();
	}
	
	public static void set_show_toast_notification(bool should_show)
	{
		GCFyberInterstitialAndroid.set_show_toast_notification(should_show);
	}
}

public class GCFyberInterstitialAndroid
{
	private static UnityEngine.AndroidJavaObject s_plugin;

	private static UnityEngine.AndroidJavaObject plugin_instance()
	{
		if (s_plugin == null)
		{
			// Fetched once and cached. A null result leaves s_plugin null, so the next call
			// retries.
			using (UnityEngine.AndroidJavaClass plugin_class = new UnityEngine.AndroidJavaClass("com.dalratec.GCFyberAndroid")) 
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
	
	public static void init(string app_id, string security_token, string user_id)
	{
		// Path.Combine appends the file name to the streaming assets path. Only the path string is
		// built here; the file is neither opened nor checked.
		string adapters_info_path = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "adapters.info");
		// adapters.config does not exist by default in Android project, it is created by the built in Gradle build process
		string adapters_config_path = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "adapters.config");
		// The argument order must match the Java init signature: app id, token, user id, then the
		// two paths.
		plugin_instance().Call("init", app_id, security_token, user_id, adapters_info_path, adapters_config_path);
	}

	public static void show_interstitial(string placement)
	{
		plugin_instance().Call("show_interstitial");
	}

	public static void unpaused() 
	{
		// unpaused_interstitial is handled automatically in android sdk
	}

	public static void stop()
	{
		// stop is handled automatically in android sdk
	}

	public static void destroy()
	{
		// destroy is handled automatically in android sdk
	}

	public static void enable_sdk_logging()
	{
		plugin_instance().Call("enable_sdk_logging");
	}

	public static void enable_test_mode()
	{
		// test mode is not supported in android sdk
	}

	public static void set_show_toast_notification(bool should_show)
	{
		plugin_instance().Call("set_show_toast_notification", should_show);
	}
}

public class GCFyberInterstitialEditor : DefaultInterstitialWrapper
{
	public static void init(string app_id, string security_token, string user_id)
	{
	}

	public static void show_interstitial(string placement)
	{
	}
	
	public static void set_show_toast_notification(bool should_show)
	{
	}
}
