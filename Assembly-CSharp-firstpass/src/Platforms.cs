/*
 * Which platform this build is for. The library is built for Android; which store it serves is
 * the AppIDs asset's setting: a platform name of "Amazon" means the Amazon store, any other name
 * (or no asset) Google Play.
 */
using System;

public class Platforms
{
    private const string AMAZON_PLATFORM_NAME = "Amazon";

    public static Platform platform
    {
        get { return Platform.Android; }
    }

    public static bool IsAmazon
    {
        get
        {
            AppIDs app_ids = AppIDs.Instance;
            return app_ids != null && AMAZON_PLATFORM_NAME.Equals(app_ids.PlatformName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
