/*
 * Routes InMobi banner and interstitial calls to GCInMobiBanner and GCInMobiInterstitial.
 * initialize sets both callback handlers, then inits each side only when AppIDs holds its ID. It
 * records the result in two flags that shutdown later uses to decide what to tear down.
 * Interstitial show and cache both issue a request and differ only in the flag passed. In the
 * editor initialize returns at once and the flags stay false.
 */
using System.Collections;

using UnityEngine;

public sealed class InMobiAdapter : AdWrapperBase, IBanner, IInterstitial
{
    /// <summary>
    /// True only when initialize found a banner ID; gates the banner teardown in shutdown.
    /// </summary>
    private bool m_banner_initialized;
    /// <summary>
    /// True only when initialize found an interstitial ID; gates stop and destroy in shutdown.
    /// </summary>
    private bool m_interstitial_initialized;

    public InMobiAdapter()
    {
    }

    void IInterstitial.show(string placement_alias)
    {
        // Passes false, whereas cache passes true; the placement alias is not used.
        GCInMobiInterstitial.request_interstitial(false);
    }

    void IInterstitial.cache(string placement_alias)
    {
        GCInMobiInterstitial.request_interstitial(true);
    }

    void IInterstitial.unpaused()
    {
        GCInMobiInterstitial.unpaused();
    }

    bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
    {
        if(Application.isEditor)
        {
            return false;
        }

        GCInMobiBanner.create_banner(refresh_frequency_in_sec, position);
        return true;
    }

    void IBanner.disable()
    {
        GCInMobiBanner.destroy_banner();
    }

    void IBanner.show()
    {
        GCInMobiBanner.show_banner();
    }

    void IBanner.hide()
    {
        GCInMobiBanner.hide_banner();
    }

    void IBanner.next()
    {
        GCInMobiBanner.refresh_banner();
    }

    #region AdWrapperBase requirements

    public override string get_identity()
    {
        return "InMobi";
    }

    public override void initialize(string callback_handler)
    {
        if(Application.isEditor)
        {
            return;
        }

        GCInMobiInterstitial.set_callback_handler(callback_handler);
        GCInMobiBanner.set_callback_handler(callback_handler);

        // Flags are set before any init, so shutdown reflects exactly which SDK parts were
        // started.
        m_banner_initialized = AppIDs.has_string_id(ValidAppIDs.InMobiBannerID);
        m_interstitial_initialized = AppIDs.has_string_id(ValidAppIDs.InMobiInterstitialID);

        if(m_interstitial_initialized)
        {
            GCInMobiInterstitial.init(AppIDs.InMobiInterstitialID);
        }
        else
        {
        }

        if(m_banner_initialized)
        {
            GCInMobiBanner.init(AppIDs.InMobiBannerID);
        }
        else
        {
        }
    }

    public override void shutdown()
    {
        if(m_banner_initialized)
        {
            (this as IBanner).disable();
        }

        // The interstitial is stopped before it is destroyed; the banner is torn down through
        // IBanner.disable, which destroys it.
        if(m_interstitial_initialized)
        {
            GCInMobiInterstitial.stop();
            GCInMobiInterstitial.destroy();
        }
    }

    public override void enable_test_mode()
    {
        GCInMobiInterstitial.enable_test_mode();
        GCInMobiBanner.enable_test_mode();
    }

    public override void create_platform_banner(Hashtable value_table)
    {
        GCInMobiBanner.create_platform_banner(value_table);
    }

    public override void create_platform_interstitial(Hashtable value_table)
    {
        GCInMobiInterstitial.create_platform_interstitial(value_table);
    }

    #endregion
}
