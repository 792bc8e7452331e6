/// <summary>
/// Offers the tracking init signature with an empty body, so calls to it do nothing.
/// </summary>
public class GCMillennialTrackingEditor
{
	public static void init(string appId)
	{
	}
}
