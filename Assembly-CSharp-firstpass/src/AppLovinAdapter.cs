/*
 * Adapter identified as AppLovin whose initialize calls GCAppLovin.init with no IDs and no editor
 * check; shutdown, test mode and the platform banner and interstitial requests do nothing.
 */
using System.Collections;

using UnityEngine;

public sealed class AppLovinAdapter : AdWrapperBase
{
    public AppLovinAdapter() {}

    public override string get_identity()
    {
        return "AppLovin";
    }

    public override void initialize(string callback_handler)
    {
        GCAppLovin.init();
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
