/// <summary>
/// Forwards analytics events to the Android bridge, serializing any parameter dictionary to a JSON
/// string with MiniJsonExtensions first.
/// </summary>
public class AnalyticsManager
{
	public static void log_event(string event_name)
	{
		AnalyticsManagerAndroid.log_event(event_name);
	}

	public static void log_event_with_params(
		string event_name, 
		System.Collections.Generic.Dictionary<string, string> event_params)
	{
		AnalyticsManagerAndroid.log_event_with_params(event_name, MiniJsonExtensions.to_json(event_params));
	}
}
