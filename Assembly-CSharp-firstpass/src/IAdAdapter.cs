/*
 * Exposes the iAd banner through the ad system's banner interface by forwarding to GCiAdBanner.
 * initialize sets the callback handler before calling init. enable creates the banner with its
 * refresh rate and position, except in the editor, where it reports failure; params_in is ignored.
 * shutdown goes through disable, which destroys the banner.
 */
using System.Collections;

using UnityEngine;

public sealed class IAdAdapter : AdWrapperBase, IBanner
{
    public IAdAdapter()
    {
    }

    bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
    {
        // Returning false tells the caller no banner was created in the editor.
        if(Application.isEditor)
        {
            return false;
        }

        GCiAdBanner.create_banner(refresh_frequency_in_sec, position);
        return true;
    }

    void IBanner.disable()
    {
        GCiAdBanner.destroy_banner();
    }

    void IBanner.show()
    {
        GCiAdBanner.show_banner();
    }

    void IBanner.hide()
    {
        GCiAdBanner.hide_banner();
    }

    void IBanner.next()
    {
        GCiAdBanner.refresh_banner();
    }

    #region AdWrapperBase requirements

    public override string get_identity()
    {
        return "iAd";
    }

    public override void initialize(string callback_handler)
    {
        GCiAdBanner.set_callback_handler(callback_handler);
        GCiAdBanner.init();
    }

    public override void shutdown()
    {
        (this as IBanner).disable();
    }

    public override void enable_test_mode()
    {
    }

    public override void create_platform_banner(Hashtable value_table)
    {
        GCiAdBanner.create_platform_banner(value_table);
    }

    public override void create_platform_interstitial(Hashtable value_table)
    {
    }

    #endregion
}
