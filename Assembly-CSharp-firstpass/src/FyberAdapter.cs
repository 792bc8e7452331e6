/*
 * Adapts the Fyber interstitial SDK to the ad system's interstitial interface. initialize
 * registers the callback handler and defers SDK setup until DeviceUtilities reports an advertiser
 * ID. At that point init_internal starts the SDK and sets the static ready flag. Until then show
 * is ignored, and cache and unpaused do nothing.
 */
using System.Collections;

using UnityEngine;

public sealed class FyberAdapter : AdWrapperBase, IInterstitial
{
    [SerializeField]
    private bool m_show_toast_notification;

    /// <summary>
    /// Static, so readiness is shared by every instance of the adapter.
    /// </summary>
    private static bool s_initialized = false;

    public FyberAdapter()
    {
    }

    void IInterstitial.show(string placement_alias)
    {
        if(!s_initialized)
        {
            return;
        }

        GCFyberInterstitial.show_interstitial(placement_alias);
    }

    void IInterstitial.cache(string placement_alias)
    {
    }

    void IInterstitial.unpaused()
    {
    }

    public bool IsInitialized
    {
        get
        {
            return s_initialized;
        }
    }

    public override string get_identity()
    {
        return "Fyber";
    }

    public override void initialize(string callback_handler)
    {
        // On Amazon nothing is registered, so init_internal never runs and show stays a no-op.
        if(Platforms.IsAmazon)
        {
            return;
        }

        GCFyberInterstitial.set_callback_handler(callback_handler);
        DeviceUtilities.OnAdvertiserIDObtained += init_internal;
    }

    public override void shutdown()
    {
    }

    public override void enable_test_mode()
    {
    }

    public override void create_platform_banner(Hashtable value_table)
    {
    }

    public override void create_platform_interstitial(Hashtable value_table)
    {
    }

    /// <summary>
    /// Runs from the advertiser ID event; the toast setting comes from the serialized field.
    /// </summary>
    private void init_internal(string advertiser_id)
    {
        GCFyberInterstitial.init(AppIDs.FyberAppID, AppIDs.FyberSecurityKey, advertiser_id);
        GCFyberInterstitial.set_show_toast_notification(m_show_toast_notification);
        s_initialized = true;
    }
}
