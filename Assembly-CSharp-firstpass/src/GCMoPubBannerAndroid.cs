/// <summary>
/// Drives banner ads through the GCMoPubAndroid Java class, whose instance is fetched on first use
/// and cached in s_plugin. Each call maps to a Java method such as banner_enable, banner_show or
/// banner_disable.
/// </summary>
public class GCMoPubBannerAndroid
{
	private static UnityEngine.AndroidJavaObject s_plugin;
	
	private static UnityEngine.AndroidJavaObject plugin_instance()
	{
		if (s_plugin == null)
		{
			using (UnityEngine.AndroidJavaClass plugin_class = new UnityEngine.AndroidJavaClass("com.dalratec.GCMoPubAndroid")) 
			{
				s_plugin = plugin_class.CallStatic<UnityEngine.AndroidJavaObject>("instance");
			}
		}
		
		return s_plugin;
	}
	
	public static void init(string appId)
	{
		plugin_instance().Call("init_banner", appId);
	}
	
	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
	{
		// Position is sent as its int enum value, so the enum order must agree with the Java side.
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
	public static void set_callback_handler(string target) 
	{
		plugin_instance().Call("set_callback_object", target);
	}
}
