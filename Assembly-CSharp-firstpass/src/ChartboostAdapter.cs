/*
 * Routes interstitial and more-apps requests to GCChartboostInterstitial through the IInterstitial
 * interface. initialize runs only on a device and only when both a Chartboost ID and a signature
 * exist, and it registers the callback handler before calling init. shutdown stops and destroys
 * the SDK only if that setup succeeded. A placement alias equal to m_more_apps_name selects the
 * more-apps request, and any other alias selects a plain interstitial.
 */
using System.Collections;

using UnityEngine;

public sealed class ChartboostAdapter : AdWrapperBase, IInterstitial
{
	/// <summary>
	/// Set by a successful initialize and cleared by shutdown; it is static, so it holds whichever
	/// instance initialized last.
	/// </summary>
	private static ChartboostAdapter s_instance = null; 
    private bool m_initialized = false;
    
    [SerializeField]
    string m_more_apps_name = "UNINITIALIZED_MORE_APPS";

    public ChartboostAdapter() {}

    void IInterstitial.show(string placement_alias)
    {
        if (placement_alias == m_more_apps_name)
        {
            // The bool is the cache flag: show passes false and cache passes true, and otherwise
            // the two methods are identical.
            GCChartboostInterstitial.request_more_apps(false);
        }
        else
        {
            GCChartboostInterstitial.request_interstitial(false);
        }
    }

    void IInterstitial.cache(string placement_alias)
    {
        if (placement_alias == m_more_apps_name)
        {
            GCChartboostInterstitial.request_more_apps(true);
        }
        else
        {
            GCChartboostInterstitial.request_interstitial(true);
        }
    }

    void IInterstitial.unpaused()
    {
        GCChartboostInterstitial.unpaused();
    }

    public override string get_identity()
    {
        return "Chartboost";
    }

    public override void initialize(string callback_handler)
    {
        if(Application.isEditor)
        {
            return;
        }
        
        if ( !( AppIDs.has_string_id( ValidAppIDs.ChartboostID  ) &&
                AppIDs.has_string_id( ValidAppIDs.ChartboostSignature ) ) )
        {
            return;
        }

        s_instance = this;

        GCChartboostInterstitial.set_callback_handler(callback_handler);
        GCChartboostInterstitial.init(AppIDs.ChartboostID, AppIDs.ChartboostSignature);

        m_initialized = true;
    }

    public override void shutdown()
    {
        if (!m_initialized || Application.isEditor)
        {
            return;
        }
        
        GCChartboostInterstitial.stop();
        GCChartboostInterstitial.destroy();

        s_instance = null;
    }

    public override void enable_test_mode()
    {
        GCChartboostInterstitial.enable_sdk_logging();
    }

    public override void create_platform_banner(Hashtable value_table)
    {
    }

    public override void create_platform_interstitial(Hashtable value_table)
    {
        GCChartboostInterstitial.create_platform_interstitial(value_table);
    }
}
