/*
 * Connects the Tapjoy SDK to the ad system for offer walls and video ads, and turns earned tap
 * points into award events. initialize subscribes to the plugin's point and view events, connects,
 * and requests the point balance. points_loaded spends the whole balance, and the spend callbacks
 * work out how many points are new. They then raise either the video-completed or the
 * points-awarded event, based on the last ad type started. After a Tapjoy view closes, a coroutine
 * polls the balance until it loads or the polling limit is reached.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class TapjoyAdapter : AdWrapperBase, ITapjoyEvent, IInterstitial
{
    private const long TIMEOUT_MILLISECONDS = 10000;

    private const string AD_SYSTEM_MANAGER_NAME = "AdSystem";
    private const string VIDEO_PLACEMENT = "video";
    private const string OFFER_WALL_PLACEMENT = "offer_wall";
	private const string POINTS_PREF_KEY = "tap_point_total";
    /// <summary>
    /// Polls every 15 seconds for at most 120, so delayed_point_check issues at most 8 balance
    /// requests.
    /// </summary>
    private const float POINT_CHECK_TIME = 15f;
	private const float MAX_TIME_CHECKING = 120f;
    /// <summary>
    /// Seconds of polling so far; static, so it is shared across instances and coroutines.
    /// </summary>
    private static float m_delayed_check_seconds_running = 0f;

    private IInterstitial ThisInterstitial
    {
        get { return this as IInterstitial; }
    }

    private GameObject AdSystemGameObject
    {
        // Looked up by name on every access.
        get { return GameObject.Find(AD_SYSTEM_MANAGER_NAME); }
    }

    private enum TapjoyAwardType
    {
        OFFERWALL,
        VIDEOAD
    }

    /// <summary>
    /// The last ad type started by load_ad_internal; decides which event the next successful spend
    /// raises and which placement a dismissal reports.
    /// </summary>
    private static TapjoyAwardType recent_award_type;

    private static System.Action<int> s_on_tapjoy_points_awarded_event;
    private static System.Action<string, int> s_on_video_complete_event;

    /// <summary>
    /// Set when a balance arrives and cleared when a view closes, which keeps polling running until
    /// the next balance arrives.
    /// </summary>
    private static bool m_points_loaded = false;
    /// <summary>
    /// Balance from the last query; point_spend_succeeded subtracts the remaining balance from it
    /// to get the points spent.
    /// </summary>
    private static int s_current_tap_points = 0;

    public TapjoyAdapter()
    {
    }
    public static event System.Action<int> OnTapjoyPointsAwardedEvent
    {
        add { s_on_tapjoy_points_awarded_event += value; }
        remove { s_on_tapjoy_points_awarded_event -= value; }
    }
    public static event System.Action<string, int> OnVideoCompletedEvent
    {
        add { s_on_video_complete_event += value; }
        remove { s_on_video_complete_event -= value; }
    }

    void IInterstitial.show(string placement_alias)
    {
        // Only "offer_wall" and "video" do anything; other aliases are ignored.
        load_ad_internal(placement_alias);
    }

    void IInterstitial.cache(string placement_alias)
    {
    }

    void IInterstitial.unpaused()
    {
    }

    #region AdWrapperBase requirements

    public override string get_identity()
    {
        return "Tapjoy";
    }

    public override void initialize(string callback_handler)
    {
        if (Debug.isDebugBuild)
            TapjoyPlugin.EnableLogging(true);

        TapjoyPlugin.getTapPointsSucceeded += points_loaded;
        TapjoyPlugin.viewClosed += view_closed;
        TapjoyPlugin.showOffersFailed += offer_wall_failed_to_load;
        TapjoyPlugin.spendTapPointsFailed += point_spend_failed;
        TapjoyPlugin.spendTapPointsSucceeded += point_spend_succeeded;

        // On Amazon the connect request carries a flag that disables the advertising ID check.
        if(Platforms.IsAmazon)
        {
            Dictionary<string, string> flags = new Dictionary<string, string>();
            flags.Add("disable_advertising_id_check", "true");

            TapjoyPlugin.RequestTapjoyConnect(AppIDs.TapjoyID, AppIDs.TapjoySecretKey, flags);
        }
        else
        {
            TapjoyPlugin.RequestTapjoyConnect(AppIDs.TapjoyID, AppIDs.TapjoySecretKey);
        }

        // Initial balance request; the result arrives through points_loaded.
        TapjoyPlugin.GetTapPoints();
        // Each resume that starts a new session requests the balance again.
        SessionManager.OnApplicationResumeEvent += on_application_resume;
    }

    public override void shutdown()
    {
        TapjoyPlugin.getTapPointsSucceeded -= points_loaded;
        TapjoyPlugin.viewClosed -= view_closed;
        TapjoyPlugin.showOffersFailed -= offer_wall_failed_to_load;
        TapjoyPlugin.spendTapPointsFailed -= point_spend_failed;
        TapjoyPlugin.spendTapPointsSucceeded -= point_spend_succeeded;
        SessionManager.OnApplicationResumeEvent -= on_application_resume;
    }

    public override void enable_test_mode()
    {
    }

    public override void create_platform_interstitial(Hashtable value_table)
    {
    }

    public override void create_platform_banner(Hashtable value_table)
    {
    }

    #endregion

    private void on_application_resume(bool new_session)
    {
        if (new_session)
        {
            TapjoyPlugin.GetTapPoints();
        }
    }

    private IEnumerator delayed_point_check()
	{
        m_delayed_check_seconds_running = 0f;

		// Trace: requests go out at 15, 30 and so on up to 120 seconds; after the eighth, the
		// counter reaches 120 and the loop ends, or it ends earlier once points_loaded has run.
		while(m_delayed_check_seconds_running < MAX_TIME_CHECKING && !m_points_loaded)
		{
			yield return new WaitForSeconds(POINT_CHECK_TIME);

            // Rechecked after the wait, so no request goes out once the balance has arrived.
            if(m_points_loaded)
            {
                break;
            }

            m_delayed_check_seconds_running += POINT_CHECK_TIME;

			TapjoyPlugin.GetTapPoints();
		}
	}

    private void reset_delayed_point_check()
    {
        m_delayed_check_seconds_running = 0f;
    }

    private string provider_and_placement(string space)
    {
        return "Tapjoy: " + space;
    }

    void load_ad_internal(string placement)
    {
        // The offer wall is shown directly, while video goes through a TapjoyEvent whose result
        // arrives in SendEventSucceeded or SendEventFailed.
        if (placement == OFFER_WALL_PLACEMENT)
        {
            TapjoyPlugin.ShowOffers();
            recent_award_type = TapjoyAwardType.OFFERWALL;
        }
        else if (placement == VIDEO_PLACEMENT)
        {
            recent_award_type = TapjoyAwardType.VIDEOAD;

            TapjoyEvent te = new TapjoyEvent("PrizeClaw_Video_Ad", this);
            // Auto-present is off, so SendEventSucceeded decides whether to show the content.
            te.EnableAutoPresent(false);
            if (te != null) te.Send();
        }
    }

    void offer_wall_failed_to_load()
    {
        AdSystemGameObject.SendMessage("failedToLoadInterstitial", provider_and_placement(OFFER_WALL_PLACEMENT));
    }

    public void view_closed(TapjoyViewType type)
    {
		// Clears the loaded flag and restarts polling from zero after any view closes.
		m_points_loaded = false;
        reset_delayed_point_check();
		CoroutineManager.Instance.start_coroutine(this, "tapjoy_point_check_coroutine", delayed_point_check());

        // Reports the dismissal under the placement named by recent_award_type, not by the view
        // type argument.
        if (recent_award_type == TapjoyAwardType.VIDEOAD)
            AdSystemGameObject.SendMessage("dismissedInterstitial", provider_and_placement(VIDEO_PLACEMENT));
        else
            AdSystemGameObject.SendMessage("dismissedInterstitial", provider_and_placement(OFFER_WALL_PLACEMENT));
    }

    public static void points_loaded(int message)
    {
        m_points_loaded = true;
        // Ignores its argument and reads the balance from the plugin instead.
        s_current_tap_points = TapjoyPlugin.QueryTapPoints();

        // A zero or negative balance is not spent, so no spend callback follows.
        if(s_current_tap_points <= 0)
        {
            return;
        }

        // Spends the whole balance; the outcome arrives in point_spend_succeeded or
        // point_spend_failed.
        TapjoyPlugin.SpendTapPoints(s_current_tap_points);
    }

    public static void point_spend_succeeded(int remaining_points)
    {
        // Example: a balance of 50 spent down to 0 gives 50; if an earlier failed spend stored 30
        // under the pref key, those were already awarded, so 50 - 30 = 20 is reported, never below
        // 0.
        int points_delta = s_current_tap_points - remaining_points;

        if (PlayerPrefs.HasKey(POINTS_PREF_KEY))
        {
            int currency_already_tracked = PlayerPrefs.GetInt(POINTS_PREF_KEY, 0);
            points_delta = Mathf.Max(points_delta - currency_already_tracked, 0);
            // Cleared so the stored total is discounted only once.
            PlayerPrefs.DeleteKey(POINTS_PREF_KEY);
        }

        s_current_tap_points = TapjoyPlugin.QueryTapPoints ();

        if (recent_award_type == TapjoyAwardType.VIDEOAD)
        {
            if (s_on_video_complete_event != null)
                s_on_video_complete_event.Invoke("Tapjoy", points_delta);
        }
        else
        {
            if (s_on_tapjoy_points_awarded_event != null)
                s_on_tapjoy_points_awarded_event.Invoke(points_delta);
        }
    }

    public static void point_spend_failed ()
    {
		// On failure, points above the last stored total are awarded now and the total is stored;
		// e.g. a balance of 30 with nothing stored awards 30 and saves 30.
		int total_tap_points = TapjoyPlugin.QueryTapPoints();
		int saved_points = PlayerPrefs.GetInt(POINTS_PREF_KEY, 0);
		int delta = total_tap_points - saved_points;

		// Raises the points-awarded event regardless of recent_award_type.
		if(delta > 0)
		{
            if (s_on_tapjoy_points_awarded_event != null)
                s_on_tapjoy_points_awarded_event.Invoke(delta);
		}

		PlayerPrefs.SetInt(POINTS_PREF_KEY, total_tap_points);
        Metrics.track_event(new MetricEventData("TapjoySpendFailed", "Monetization", "Tapjoy", total_tap_points));
    }

    public void SendEventSucceeded (TapjoyEvent tapjoyEvent, bool contentIsAvailable)
    {
        // Shows the prepared video only when content is available; otherwise reports a video load
        // failure.
        if (contentIsAvailable == true) {
            tapjoyEvent.Show();
        } else {
            AdSystemGameObject.SendMessage("failedToLoadInterstitial", provider_and_placement(VIDEO_PLACEMENT));
        }
    }
    public void SendEventFailed(TapjoyEvent tapjoyEvent, string error)
    {
        AdSystemGameObject.SendMessage("failedToLoadInterstitial", provider_and_placement(VIDEO_PLACEMENT));
    }
    public void ContentIsReady(TapjoyEvent tapjoyEvent, int status)
    {
    }
    public void ContentDidAppear(TapjoyEvent tapjoyEvent)
    {
    }
    public void ContentDidDisappear(TapjoyEvent tapjoyEvent)
    {
    }
    public void DidRequestAction(TapjoyEvent tapjoyEvent, TapjoyEventRequest tapjoyEventRequest)
    {
    }
}
