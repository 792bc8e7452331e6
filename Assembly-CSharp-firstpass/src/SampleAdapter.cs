/*
 * Implements every banner, interstitial and AdWrapperBase member as a no-op. Its only behavior is
 * reporting "SampleAdapter" as its identity and returning true from banner enable.
 */
using System.Collections;

using UnityEngine;

public sealed class SampleAdapter : AdWrapperBase, IBanner, IInterstitial
{
    public SampleAdapter()
    {
    }

    void IInterstitial.show(string placement_alias)
    {
    }

    void IInterstitial.cache(string placement_alias)
    {
    }

    void IInterstitial.unpaused()
    {
    }

    bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
    {
        // Reports success although nothing is created, so callers proceed as if a banner were
        // enabled.
        return true;
    }
    void IBanner.disable()
    {
    }
    void IBanner.show()
    {
    }
    void IBanner.hide()
    {
    }

    void IBanner.next()
    {
    }

    #region AdWrapperBase requirements

    public override string get_identity()
    {
        return "SampleAdapter";
    }

    public override void initialize(string callback_handler)
    {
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

    #endregion
}
