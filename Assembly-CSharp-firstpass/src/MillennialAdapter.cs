/*
 * Routes Millennial Media banner, interstitial and tracking calls to their GC wrapper classes.
 * initialize is skipped in the editor. Otherwise it checks AppIDs for each of the three IDs, sets
 * both callback handlers, and inits only the parts whose IDs exist. The banner and interstitial
 * flags then decide what shutdown tears down. Banner enable also fails in the editor or without a
 * network connection.
 */
using System.Collections;

using UnityEngine;

public sealed class MillennialAdapter : AdWrapperBase, IBanner, IInterstitial
{
    /// <summary>
    /// Set in initialize from the presence of a banner ID; gates the banner teardown in shutdown.
    /// </summary>
    private bool m_banner_available;
    private bool m_interstitial_available;
    /// <summary>
    /// Gates only GCMillennialTracking.init; shutdown has no tracking step.
    /// </summary>
    private bool m_tracking_available;

    public MillennialAdapter()
    {
    }

    void IInterstitial.show(string placement_alias)
    {
        // Passes false here and true in cache below; the placement alias is not used.
        GCMillennialInterstitial.request_interstitial(false);
    }

    void IInterstitial.cache(string placement_alias)
    {
        GCMillennialInterstitial.request_interstitial(true);
    }

    void IInterstitial.unpaused()
    {
        GCMillennialInterstitial.unpaused();
    }

    bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
    {
        if(Application.isEditor)
        {
            return false;
        }

        // Offline, no banner is created, and false tells the caller to treat the banner as not
        // enabled.
        if(!NetworkStateManager.isConnected)
        {
            return false;
        }

        GCMillennialBanner.create_banner(refresh_frequency_in_sec, position);
        return true;
    }

    void IBanner.disable()
    {
        GCMillennialBanner.destroy_banner();
    }

    void IBanner.show()
    {
        GCMillennialBanner.show_banner();
    }

    void IBanner.hide()
    {
        GCMillennialBanner.hide_banner();
    }

    void IBanner.next()
    {
        GCMillennialBanner.refresh_banner();
    }

    #region AdWrapperBase requirements

    public override string get_identity()
    {
        return "Millennial";
    }

    public override void initialize(string callback_handler)
    {
        if(Application.isEditor)
        {
            return;
        }

        m_banner_available = AppIDs.has_string_id(ValidAppIDs.MillennialMediaBannerID);
        m_interstitial_available = AppIDs.has_string_id(ValidAppIDs.MillennialMediaInterstitialID);
        m_tracking_available = AppIDs.has_string_id(ValidAppIDs.MillennialMediaTrackingID);

        // Handlers are set before any init, whichever IDs exist.
        GCMillennialInterstitial.set_callback_handler(callback_handler);
        GCMillennialBanner.set_callback_handler(callback_handler);

        if(m_interstitial_available)
        {
            GCMillennialInterstitial.init(AppIDs.MillennialMediaInterstitialID);
        }
        else
        {
        }

        if(m_banner_available)
        {
            GCMillennialBanner.init(AppIDs.MillennialMediaBannerID);
        }
        else
        {
        }

        if(m_tracking_available)
        {
            GCMillennialTracking.init(AppIDs.MillennialMediaTrackingID);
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

        // The interstitial is stopped before it is destroyed.
        if(m_interstitial_available)
        {
            GCMillennialInterstitial.stop();
            GCMillennialInterstitial.destroy();
        }
    }

    public override void enable_test_mode()
    {
    }

    public override void create_platform_banner(Hashtable value_table)
    {
    	GCMillennialBanner.create_platform_banner(value_table);
    }

    public override void create_platform_interstitial(Hashtable value_table)
    {
    	GCMillennialInterstitial.create_platform_interstitial(value_table);
    }

    #endregion
}
