/*
 * Routes Upsight interstitial calls to GCUpsightInterstitial. initialize is skipped in the editor
 * and proceeds only when both the Playhaven ID and secret exist. It then sets the callback handler
 * and inits with the secret first and the ID second. m_initialized records this, so shutdown stops
 * and destroys only an interstitial that was started. show, cache and unpaused forward their calls
 * without checking that flag.
 */
using System.Collections;

using UnityEngine;

public sealed class UpsightAdapter : AdWrapperBase, IInterstitial
{
    private bool m_initialized;

    public UpsightAdapter()
    {
    }

    void IInterstitial.show(string placement_alias)
    {
        GCUpsightInterstitial.show_interstitial(placement_alias);
    }

    void IInterstitial.cache(string placement_alias)
    {
        GCUpsightInterstitial.cache_interstitial(placement_alias);
    }

    void IInterstitial.unpaused()
    {
        GCUpsightInterstitial.unpaused();
    }

    #region AdWrapperBase requirements

    public override string get_identity()
    {
        return "Upsight";
    }

    public override void initialize(string callback_handler)
    {
        if(Application.isEditor)
        {
            return;
        }

        // If either value is missing, the adapter stays uninitialized and shutdown does nothing.
        if(!AppIDs.has_string_id(ValidAppIDs.PlayhavenID)
        || !AppIDs.has_string_id(ValidAppIDs.PlayhavenSecret))
        {
            return;
        }

        GCUpsightInterstitial.set_callback_handler(callback_handler);
        GCUpsightInterstitial.init(AppIDs.PlayhavenSecret, AppIDs.PlayhavenID);
        m_initialized = true;
    }

    public override void shutdown()
    {
        if(m_initialized)
        {
            GCUpsightInterstitial.stop();
            GCUpsightInterstitial.destroy();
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
        GCUpsightInterstitial.create_platform_interstitial(value_table);
    }

    #endregion
}
