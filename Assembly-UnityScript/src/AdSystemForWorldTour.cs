/*
 * Builds an ad profile name from the platform and the ads-disabled flag, then requests it from
 * AdSystem. Start must run first: it requests the profile, registers the resume, pause and
 * internal-banner handlers, and enables the default banner. set_ads_disabled is static and
 * re-requests the profile, so the change takes effect without Start running again.
 */
using System;
using UnityEngine;

[Serializable]
public class AdSystemForWorldTour : MonoBehaviour
{
	[NonSerialized]
	public static string DEFAULT_INTERSTITIAL = "default";
	[NonSerialized]
	public static string DEFAULT_BANNER = "default";
	[NonSerialized]
	public static string MORE_GAMES_INTERSTITIAL = "more_games";
	[NonSerialized]
	private static bool s_ads_disabled;
	public virtual void  Start()
	{
		if (Debug.isDebugBuild)
		{
			DebugManager.LogLevel = LogLevel.LogDebug;
		}
		refresh_ad_profile();
		SessionManager.OnApplicationResumeEvent += new Action<bool>(on_application_resume);
		SessionManager.OnApplicationPauseEvent += new Action<bool>(on_application_pause);
		InternalBanner.OnTouchedBannerEvent += new Action<AppType>(on_internal_banner_touched);
		AdSystem.enable_banner("default");
	}
	public static void  refresh_ad_profile()
	{
		// The base name gets at most one platform suffix and then, if ads are disabled, ".NoAds".
		// For example, an iPad build with ads disabled requests the base name plus ".iPad.NoAds".
		// A platform matching none of the branches gets no platform suffix.
		string ad = "CoinDozerWorldTour";
		if (Platforms.platform == Platform.Android)
		{
			if (Platforms.IsAmazon)
			{
				ad += ".Amazon";
			}
			else
			{
				ad += ".GooglePlay";
			}
		}
		else if (Platforms.platform == Platform.iPhone)
		{
			ad += ".iPhone";
		}
		else if (Platforms.platform == Platform.iPad)
		{
			ad += ".iPad";
		}
		
		if (s_ads_disabled)
		{
			ad += ".NoAds";
		}
		AdSystem.request_profile(ad);
	}
	private void  on_application_pause(bool session_ending)
	{
		// Stores the pause moment under "logoff_time", so code reading that key can tell when the
		// app was last paused.
		TimeUtility.save_date_with_key("logoff_time", DateTime.Now);
	}
	public virtual void  on_application_resume(bool new_session_started)
	{
		// The launch interstitial is shown on resume only when GameState reports that one is due.
		if (GameState.should_show_game_launch())
		{
			AdSystem.show_interstitial("default");
		}
	}
	public static void  set_ads_disabled(bool status)
	{
		s_ads_disabled = status;
		AdSystemForWorldTour.refresh_ad_profile();
	}
	private void  on_internal_banner_touched(AppType data)
	{
		// Only the offline case is handled: it shows a popup, and a touch while connected does
		// nothing in this method.
		if (!NetworkStateManager.isConnected)
		{
			PopupMessage.show(PopupMessage.PopupType.SimpleText, "Internet Connection \n Required");
		}
	}
}
