/*
 * Holds attribution events back until setup has run: initialize reads the development key from
 * AppIDs and hands it, with the advertiser ID, to AppsFlyer_Android.
 */
using UnityEngine;

public class AppsFlyer
{
    private static bool s_initialized = false;

    public static void initialize(string advertiser_id)
    {
        string dev_key = AppIDs.AppsFlyerDevelopmentKey;
        AppsFlyer_Android.initialize(dev_key, advertiser_id);

        s_initialized = true;
    }

    public static void track_event(string event_name, string event_value)
    {
        // Events sent before initialize has returned are dropped, not queued.
        if (!AppsFlyer.s_initialized)
        {
            return;
        }

        AppsFlyer_Android.track_event(event_name, event_value);
    }
}
