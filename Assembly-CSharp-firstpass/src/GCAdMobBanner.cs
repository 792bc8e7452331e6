/*
 * Static facade over the AdMob banner calls that forwards every method, with its arguments
 * unchanged, to GCAdMobBannerAndroid. Callers therefore never touch the Android bridge directly.
 * No method here adds logic or checks, so all behavior and failures come from that class.
 */
using System.Collections;

public class GCAdMobBanner
{
    public static void set_callback_handler(string target)
    {
        GCAdMobBannerAndroid.set_callback_handler(target);
    }

	public static void init(string appId)
	{
		GCAdMobBannerAndroid.init(appId);
	}

	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
	{
		GCAdMobBannerAndroid.create_banner(refresh_frequency, position);
	}

	public static void show_banner()
	{
		GCAdMobBannerAndroid.show_banner();
	}

	public static void hide_banner()
	{
		GCAdMobBannerAndroid.hide_banner();
	}

	public static void refresh_banner()
	{
		GCAdMobBannerAndroid.refresh_banner();
	}

	public static void destroy_banner()
	{
		GCAdMobBannerAndroid.destroy_banner();
	}

    public static void create_platform_banner(Hashtable value_table)
    {
        GCAdMobBannerAndroid.create_platform_banner(value_table);
    }

    public static void use_smart_banners(bool enable)
    {
        GCAdMobBannerAndroid.use_smart_banners(enable);
    }
}
