/*
 * Facts about the device the game runs on. The vendor id is the engine's unique device
 * identifier. The advertiser id is read once, on first use, from Google Play services'
 * AdvertisingIdClient through the Java bridge, when GooglePlayServices says the services are
 * installed. Where they are not, or the bridge gives nothing back (as on a machine that is not an
 * Android device), the vendor id stands in for it, so the advertiser id is always known after the
 * first use and every OnAdvertiserIDObtained handler is called at once with it.
 */
using System;
using UnityEngine;

public class DeviceUtilities
{
    private const string PLAYER_CLASS_NAME = "com.unity3d.player.UnityPlayer";
    private const string ADVERTISING_ID_CLIENT_CLASS_NAME = "com.google.android.gms.ads.identifier.AdvertisingIdClient";

    private static string s_advertiser_id = null;

    /// <summary>
    /// Called with the advertiser id. The id is read when the first handler is added, so each
    /// handler runs straight away, inside the +=.
    /// </summary>
    public static event Action<string> OnAdvertiserIDObtained
    {
        add
        {
            request_advertiser_id();
            value(s_advertiser_id);
        }
        remove
        {
        }
    }

    public static bool IsAdvertiserIDObtained
    {
        get
        {
            request_advertiser_id();
            return s_advertiser_id != null;
        }
    }

    /// <summary>
    /// Logs the message as an error and throws, which ends whatever the failed assert was part of.
    /// </summary>
    public static void fatal_assert(string message)
    {
        Debug.LogError(message);
        throw new Exception(message);
    }

    public static string get_vendor_id()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    private static void request_advertiser_id()
    {
        if (s_advertiser_id != null)
        {
            return;
        }

        string advertiser_id = null;
        if (new GooglePlayServices().IsInstalled)
        {
            try
            {
                using (AndroidJavaClass player = new AndroidJavaClass(PLAYER_CLASS_NAME))
                using (AndroidJavaClass client = new AndroidJavaClass(ADVERTISING_ID_CLIENT_CLASS_NAME))
                {
                    AndroidJavaObject current_activity = player.GetStatic<AndroidJavaObject>("currentActivity");
                    AndroidJavaObject info = client.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", current_activity);
                    advertiser_id = info.Call<string>("getId");
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Advertiser id not available: " + e.Message);
            }
        }

        if (string.IsNullOrEmpty(advertiser_id))
        {
            advertiser_id = get_vendor_id();
        }

        s_advertiser_id = advertiser_id != null ? advertiser_id : string.Empty;
    }
}
