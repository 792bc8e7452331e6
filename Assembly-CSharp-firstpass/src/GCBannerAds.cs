/// <summary>
/// Four static facades give each banner ad backend the same call surface: set a callback target,
/// initialize, create a banner with a refresh frequency and screen position, then show, hide,
/// refresh or destroy it. Every method forwards its arguments unchanged to one matching backend
/// class, so callers use one set of names whatever sits behind it. This class also exposes SDK
/// logging, test mode and creation from a Hashtable of platform settings. The others expose only
/// some of these, so not every call exists for every backend.
/// </summary>
public class GCInMobiBanner
{
	public static void set_callback_handler(string target)
	{
		GCInMobiBannerAndroid.set_callback_handler(target);
	}
	
	public static void enable_sdk_logging()
	{
		GCInMobiBannerAndroid.enable_sdk_logging();
	}
	
	public static void enable_test_mode()
	{
		GCInMobiBannerAndroid.enable_test_mode();
	}
	
	public static void init(string appId)
	{
		GCInMobiBannerAndroid.init(appId);
	}
	
	/// <summary>
	/// The Android backends send position across as its integer enum value, so the enum order has
	/// to agree with what the Java side expects.
	/// </summary>
	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
	{
		GCInMobiBannerAndroid.create_banner(refresh_frequency, position);
	}
	
	public static void show_banner()
	{
		GCInMobiBannerAndroid.show_banner();
	}
	
	public static void hide_banner()
	{
		GCInMobiBannerAndroid.hide_banner();
	}
	
	public static void refresh_banner()
	{
		GCInMobiBannerAndroid.refresh_banner();
	}
	
	public static void destroy_banner()
	{
		GCInMobiBannerAndroid.destroy_banner();
	}
	
	/// <summary>
	/// The backend turns the Hashtable into a JSON string before crossing to Java, so its values
	/// need to be JSON-serializable.
	/// </summary>
	public static void create_platform_banner(System.Collections.Hashtable value_table)
	{
		GCInMobiBannerAndroid.create_platform_banner(value_table);
	}
}

/// <summary>
/// Same surface as GCInMobiBanner, minus enable_test_mode.
/// </summary>
public class GCMillennialBanner
{
	public static void set_callback_handler(string target)
	{
		GCMillennialBannerAndroid.set_callback_handler(target);
	}
	
	public static void enable_sdk_logging()
	{
		GCMillennialBannerAndroid.enable_sdk_logging();
	}
	
	public static void init(string appId)
	{
		GCMillennialBannerAndroid.init(appId);
	}
	
	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
	{
		GCMillennialBannerAndroid.create_banner(refresh_frequency, position);
	}
	
	public static void show_banner()
	{
		GCMillennialBannerAndroid.show_banner();
	}
	
	public static void hide_banner()
	{
		GCMillennialBannerAndroid.hide_banner();
	}
	
	public static void refresh_banner()
	{
		GCMillennialBannerAndroid.refresh_banner();
	}
	
	public static void destroy_banner()
	{
		GCMillennialBannerAndroid.destroy_banner();
	}
	
	public static void create_platform_banner(System.Collections.Hashtable value_table)
	{
		GCMillennialBannerAndroid.create_platform_banner(value_table);
	}
}

/// <summary>
/// No logging, test mode or Hashtable-based creation here; only the core banner lifecycle is
/// forwarded.
/// </summary>
public class GCMoPubBanner
{
	public static void set_callback_handler(string target)
	{
		GCMoPubBannerAndroid.set_callback_handler(target);
	}
	
	public static void init(string appId)
	{
		GCMoPubBannerAndroid.init(appId);
	}
	
	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
	{
		GCMoPubBannerAndroid.create_banner(refresh_frequency, position);
	}
	
	public static void show_banner()
	{
		GCMoPubBannerAndroid.show_banner();
	}
	
	public static void hide_banner()
	{
		GCMoPubBannerAndroid.hide_banner();
	}
	
	public static void refresh_banner()
	{
		GCMoPubBannerAndroid.refresh_banner();
	}
	
	public static void destroy_banner()
	{
		GCMoPubBannerAndroid.destroy_banner();
	}
}

/// <summary>
/// Forwards to DefaultBannerWrapper rather than an Android-specific class, and its init takes no
/// app id.
/// </summary>
public class GCiAdBanner
{
	public static void set_callback_handler(string target)
	{
		DefaultBannerWrapper.set_callback_handler(target);
	}

	public static void init()
	{
		DefaultBannerWrapper.init();
	}

	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
	{
		DefaultBannerWrapper.create_banner(refresh_frequency, position);
	}

	public static void show_banner()
	{
		DefaultBannerWrapper.show_banner();
	}

	public static void hide_banner()
	{
		DefaultBannerWrapper.hide_banner();
	}

	public static void refresh_banner()
	{
		DefaultBannerWrapper.refresh_banner();
	}

	public static void destroy_banner()
	{
		DefaultBannerWrapper.destroy_banner();
	}

	public static void create_platform_banner(System.Collections.Hashtable value_table)
	{
		DefaultBannerWrapper.create_platform_banner(value_table);
	}
}
