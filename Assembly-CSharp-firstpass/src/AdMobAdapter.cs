/*
 * Wraps the GCAdMobBanner calls behind AdWrapperBase and the IBanner interface. initialize sets up
 * the SDK only outside the editor and only when an AdMob ID exists, and records this in
 * m_initialized. shutdown destroys the banner only if that setup ran. The IBanner members pass
 * create, show, hide, refresh and destroy through to GCAdMobBanner.
 */
using System.Collections;

using UnityEngine;

public sealed class AdMobAdapter : AdWrapperBase, IBanner
{
    [SerializeField]
    bool m_use_smart_banners = true;

    private bool m_initialized = false;

    public AdMobAdapter() {}

    public override string get_identity()
    {
        return "AdMob";
    }

    public override void initialize(string callback_handler)
    {
        if(Application.isEditor)
        {
            return;
        }
        
        if ( !AppIDs.has_string_id( ValidAppIDs.AdMobID ) )
        {
            return;
        }
        
        GCAdMobBanner.set_callback_handler(callback_handler);
        GCAdMobBanner.init(AppIDs.AdMobID);
        GCAdMobBanner.use_smart_banners(m_use_smart_banners);
        
        m_initialized = true;
    }

    public override void shutdown()
    {
        if (!m_initialized || Application.isEditor)
        {
            return;
        }
        
        ((IBanner)this).disable();
    }

    public override void enable_test_mode()
    {
    }

    bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
    {
        if (Application.isEditor)
        {
            return false;
        }
        
        // Returns true once the create call is issued, without waiting for the banner to load.
        GCAdMobBanner.create_banner(refresh_frequency_in_sec, position);

        return true;
    }

    void IBanner.disable()
    {
        GCAdMobBanner.destroy_banner();
    }

    void IBanner.show()
    {
        GCAdMobBanner.show_banner();
    }

    void IBanner.hide()
    {
        GCAdMobBanner.hide_banner();
    }

    void IBanner.next()
    {
        GCAdMobBanner.refresh_banner();
    }

    public override void create_platform_banner(Hashtable value_table)
    {
        GCAdMobBanner.create_platform_banner(value_table);
    }

    public override void create_platform_interstitial(Hashtable value_table)
    {
    }
}
