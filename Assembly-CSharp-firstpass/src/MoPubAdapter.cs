/*
 * Routes MoPub banner and interstitial calls to GCMoPubBanner and GCMoPubInterstitial. initialize
 * inits each ad type only when its ID exists, and shutdown tears down only the types flagged as
 * available. initialize also stores the instance in a static field. The two override methods use
 * it to mark an ad type available after re-initing it with a caller-supplied ID.
 */
using System.Collections;

using UnityEngine;

public sealed class MoPubAdapter : AdWrapperBase, IBanner, IInterstitial
{
    private bool m_banner_available;
    private bool m_interstitial_available;

    /// <summary>
    /// The last adapter that ran initialize outside the editor; null until then, so earlier
    /// overrides only call init.
    /// </summary>
    private static MoPubAdapter s_instance = null;

    public MoPubAdapter()
    {
    }

    void IInterstitial.show(string placement_alias)
    {
        GCMoPubInterstitial.request_interstitial(false);
    }

    void IInterstitial.cache(string placement_alias)
    {
        GCMoPubInterstitial.request_interstitial(true);
    }

    void IInterstitial.unpaused()
    {
        GCMoPubInterstitial.unpaused();
    }

    bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
    {
        if(Application.isEditor)
        {
            return false;
        }

        // Banner enable fails offline as well as in the editor.
        if(!NetworkStateManager.isConnected)
        {
            return false;
        }

        GCMoPubBanner.create_banner(refresh_frequency_in_sec, position);
        return true;
    }

    void IBanner.disable()
    {
        GCMoPubBanner.destroy_banner();
    }

    void IBanner.show()
    {
        GCMoPubBanner.show_banner();
    }

    void IBanner.hide()
    {
        GCMoPubBanner.hide_banner();
    }

    void IBanner.next()
    {
        GCMoPubBanner.refresh_banner();
    }

    #region AdWrapperBase requirements

    public override string get_identity()
    {
        return "MoPub";
    }

    public override void initialize(string callback_handler)
    {
        if(Application.isEditor)
        {
            return;
        }

        // Stored before the ID checks, so overrides can flag an instance even when AppIDs has no
        // MoPub IDs.
        s_instance = this;

        m_banner_available = AppIDs.has_string_id(ValidAppIDs.MoPubBannerID);
        m_interstitial_available = AppIDs.has_string_id(ValidAppIDs.MoPubInterstitialID);

        GCMoPubInterstitial.set_callback_handler(callback_handler);
        GCMoPubBanner.set_callback_handler(callback_handler);

        if(m_interstitial_available)
        {
            GCMoPubInterstitial.init(AppIDs.MoPubInterstitialID);
        }
        else
        {
        }

        if(m_banner_available)
        {
            GCMoPubBanner.init(AppIDs.MoPubBannerID);
        }
        else
        {
        }
    }

    public override void shutdown()
    {
        if(m_banner_available)
        {
            (this as IBanner).disable();
        }

        if(m_interstitial_available)
        {
            GCMoPubInterstitial.stop();
            GCMoPubInterstitial.destroy();
        }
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
    /// Inits with the given ID whether or not initialize ran; the flag is set only when an instance
    /// exists, so with s_instance null a later shutdown does not stop this interstitial.
    /// </summary>
    public static void set_mopub_interstitial_override(string interstitial_id)
    {
        if (s_instance != null)
            s_instance.m_interstitial_available = true;
        GCMoPubInterstitial.init(interstitial_id);
    }

    /// <summary>
    /// Same pattern for the banner; once flagged, shutdown destroys it through IBanner.disable.
    /// </summary>
    public static void set_mopub_banner_override(string banner_id)
    {
        if (s_instance != null)
            s_instance.m_banner_available = true;
        GCMoPubBanner.init(banner_id);
    }

    #endregion
}
