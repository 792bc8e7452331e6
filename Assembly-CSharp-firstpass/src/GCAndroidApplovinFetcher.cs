public class GCAppLovin
{
	/**
	 * Uninitialized SDKs are contained with either a Mono script, or on iOS a C Wrapper.
	 * Because Mono scripts are destroyed on level switches, we attempt to manage on script 
	 * initializing the SDK here instead of in the specific Mono file(s).  Default behavior is to 
	 * attempt initialization, catch duplicate initialization and do nothing.
	 */	
	
	private static bool s_initialized = false;
	public static void init()
	{
		if(!s_initialized)
		{
			GCAppLovinAndroid.init();
			s_initialized = true;
		}
	}
}

public class GCAppLovinAndroid
{
	private static UnityEngine.AndroidJavaClass s_plugin_class = null;
	
	private static UnityEngine.AndroidJavaClass AppLovinJavaClass
	{
		get
		{
			if (s_plugin_class == null) 
			{
				s_plugin_class = new UnityEngine.AndroidJavaClass("com.dalratec.GCAppLovinAndroid");
			}
			return s_plugin_class;
		}
	}
	public static void init()
	{
		AppLovinJavaClass.CallStatic("init_applovin");
	}
}
