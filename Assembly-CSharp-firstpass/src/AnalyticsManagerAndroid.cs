/// <summary>
/// Calls static methods on one Java analytics class through Unity's JNI bridge. The
/// AndroidJavaClass handle is created on first use, stored in s_plugin_class and reused for every
/// later call.
/// </summary>
public class AnalyticsManagerAndroid
{
	private static UnityEngine.AndroidJavaClass s_plugin_class = null;

	private static UnityEngine.AndroidJavaClass AnalyticsJavaClass {
		get {
			if (s_plugin_class == null) {
				s_plugin_class = new UnityEngine.AndroidJavaClass("com.dalratec.Analytics");
			}
			return s_plugin_class;
		}
	}

	public static void log_event(string event_name)
	{
		AnalyticsJavaClass.CallStatic("log_event", event_name);
	}
	
	public static void log_event_with_params(
		string event_name, 
		string dictionary_json)
	{
		AnalyticsJavaClass.CallStatic("log_event_with_params", event_name, dictionary_json);
	}
}
