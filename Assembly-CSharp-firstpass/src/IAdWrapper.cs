/*
 * Contract an ad network wrapper implements to start, stop and build platform banners and
 * interstitials.
 */
using System.Collections;

public interface IAdWrapper
{
    string get_identity();

    void initialize(string callback_handler);
    void shutdown();
    void enable_test_mode();

    void create_platform_banner(Hashtable value_table);
    void create_platform_interstitial(Hashtable value_table);
}
