/*
 * Opens an app-store page through a Java plugin on Android; the static constructor fetches the
 * plugin instance once, and both it and openMarket do nothing on other platforms.
 */
using UnityEngine;

public class UtilityToolsAndroid
{
    private static AndroidJavaObject _plugin;
	static UtilityToolsAndroid ()
	{
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        using (AndroidJavaClass jc = new AndroidJavaClass("com.dalratec.UtilityToolsPlugin")) 
		{
            _plugin = jc.CallStatic<AndroidJavaObject>("instance");
        }
	}

	public static void openMarket( string packageName, bool isAmazon )
	{
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // The Java side receives isAmazon as 1 or 0 rather than as a bool.
        _plugin.Call("OpenMarket", packageName, (isAmazon == true ? 1 : 0));
	}
}
