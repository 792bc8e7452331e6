/*
 * Adapter named Flurry whose AdWrapperBase overrides are all empty and whose IInterstitial members
 * only raise a failing assertion. Any show, cache or unpaused call therefore logs ASSERT_MESSAGE
 * when assertions are enabled and otherwise does nothing.
 */
using System.Collections;

using UnityEngine;

public sealed class FlurryAdapter : AdWrapperBase, IInterstitial
{
    const string ASSERT_MESSAGE = "FlurryAdapter should never be instantiated; all Flurry videos are now mediated through Fyber";

    public FlurryAdapter() {}

    void IInterstitial.show(string placement_alias)
    {
        Debug.Assert( false, ASSERT_MESSAGE );
    }

    void IInterstitial.cache(string placement_alias)
    {
        Debug.Assert( false, ASSERT_MESSAGE );
    }

    void IInterstitial.unpaused()
    {
        Debug.Assert( false, ASSERT_MESSAGE );
    }

    public override string get_identity()
    {
        return "Flurry";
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
}
