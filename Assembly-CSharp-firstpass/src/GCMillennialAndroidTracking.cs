public class GCMillennialTrackingAndroid
{
	private static UnityEngine.AndroidJavaObject s_plugin;

	private static UnityEngine.AndroidJavaObject plugin_instance()
	{
		if (s_plugin == null)
		{
			using (UnityEngine.AndroidJavaClass plugin_class = new UnityEngine.AndroidJavaClass("com.dalratec.GCMillennialAndroid")) 
			{
				s_plugin = plugin_class.CallStatic<UnityEngine.AndroidJavaObject>("instance");
			}
		}

		return s_plugin;
	}

	public static void init(string appId)
	{
		plugin_instance().Call("init_conversion_tracking", appId);
	}
}

// same IOS C# interface so that we don't have to change class name based on platform
public class GCMillennialTracking
{
	public static void init(string appId)
	{
		GCMillennialTrackingAndroid.init(appId);
	}
}
