using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using System;
using System.Collections.ObjectModel;

public partial class AdSystemCore : MonoBehaviour
{
    public const string JSON_REWARD_AMOUNT_KEY = "REWARD_AMOUNT";
    public const string JSON_REWARD_FAILED_MESSAGE_KEY = "REWARD_FAILED_MESSAGE";
    public const string JSON_PROVIDER_NAME_KEY = "PROVIDER_NAME";
    public delegate void RewardGrantedAction(ref RewardGrantedInfo info);
    private static event RewardGrantedAction s_reward_granted_event;

    public delegate void RewardFailedAction(ref RewardFailedInfo info);
    private static event RewardFailedAction s_reward_failed_to_grant_event;

    public event RewardGrantedAction OnRewardGrantedEvent
    {
        add
        {
            s_reward_granted_event += value;
        }

        remove
        {
            s_reward_granted_event -= value;
        }
    }

    public event RewardFailedAction OnRewardFailedToGrantEvent
    {
        add
        {
            s_reward_failed_to_grant_event += value;
        }

        remove
        {
            s_reward_failed_to_grant_event -= value;
        }
    }

    // Contains reference to all ad SDKs in the project.
    private ReadOnlyCollection<AdWrapperBase> m_list_sdks;

    // Holds an instance to the currently loaded profile.
    private AdSystemProfile m_curr_profile;
    private string m_curr_profile_json = string.Empty;

    // This is a list of all profiles that are valid. Each profile is an IAP tier.
    private Dictionary<string, string> m_profiles = new Dictionary<string, string>();

    private bool m_test_mode;
    private AdProvider m_banner_provider;
    private AdMediation m_banner_mediation;
    private IBanner m_banner_interface;
    private AdSystemBannerPosition m_curr_position; // For cached banner requests when the layout info might have changed
    private bool m_banner_shown = false;
    // This is meant to be separate from m_banner_shown.  Internal calls only hide or show the banner when the phone
    // screen is no longer showing the 'game'.  IE if a player is at the main menu the banner will be hidden by
    // setting m_banner_shown_internal to false.  It will then be shown again by setting m_banner_shown_internal to true.
    private bool m_banner_shown_internal = true;

    private AdProvider m_interstitial_provider;
    private static AdMediation s_interstitial_mediation;
    private bool m_interstitial_is_active = false;
    private string QUIT_GAME_INTERSTITIAL_PLACEMENT = "games_exit";

    public static bool m_dont_get_next_interstitial_while_dropping_coins = false;
    public static bool m_dropped_a_coin_since_last_try = false;

    private const float MIN_TIME_SPAN_IN_SECONDS_TO_CANCEL_QUIT = 20f;

    private const int SECONDS_TO_WAIT_FOR_QUIT_INTERSTITIAL = 4;
    private bool m_quitting_timer_running = false;

    // The ad system has some functionality and may produce some events in the app that require 
    // outside tracking. The most notable of these is interstitial ads. These callbacks should
    // be used for things like ad tracking.

    // General notes about these callbacks;
    // Some callbacks have delegate counterparts, e.g. OnInterstitialFailedEvent and
    // interstitial_failed_event. Both get called if they are hooked up -- the delegates are
    // probably going to be more useful for people doing stuff in code now, and the callbacks
    // are more useful once we get into the plugin land where would have to use the
    // SendMessage("function_name") stuff anyway. It probably doesn't matter which is used,
    // but just in case something needs to differentiate (like the different callbacks pass in
    // different arguments), they are here for now.

    // OnInterstitialFailedEvent is for when the interstitial doesn't load properly
    // e.g. you can't connect to the internet, the ad server is having issues, the
    // ad never gets downloaded and ready-to-go properly, the user doesn't have sufficient
    // disk space on their phone and the ad can't be cached, etc
    public static event System.Action interstitial_failed_event;

    public event System.Action OnInterstitialFailedEvent
    {
        add
        {
            interstitial_failed_event += value;
        }

        remove
        {
            interstitial_failed_event -= value;
        }
    }

    // OnInterstitialDisplayedEvent is for when the interstitial has been displayed,
    // e.g. the screen goes black and there is an ad playing.
    public static event System.Action interstitial_displayed_event;

    public event System.Action OnInterstitialDisplayedEvent
    {
        add
        {
            interstitial_displayed_event += value;
        }

        remove
        {
            interstitial_displayed_event -= value;
        }
    }

    // OnInterstitialDismissedEvent is for when the interstitial has left the screen,
    // e.g. the interstitial has reached its conclusion and the user has been returned
    // to the application
    public static event System.Action interstitial_dismissed_event;

    public event System.Action OnInterstitialDismissedEvent
    {
        add
        {
            interstitial_dismissed_event += value;
        }

        remove
        {
            interstitial_dismissed_event -= value;
        }
    }

    // OnInterstitialQuitCancelledEvent is for when the user was shown the quit
    // interstitial but came back to the app instead of quitting
    public static event System.Action interstitial_quit_cancelled_event;

    public event System.Action OnInterstitialQuitCancelledEvent
    {
        add
        {
            interstitial_quit_cancelled_event += value;
        }

        remove
        {
            interstitial_quit_cancelled_event -= value;
        }
    }

    private static bool QuitOnInterstitial { get; set; }
    private static DateTime QuitTime { get; set; }


    public void Awake() 
    {
        add_profiles();
        init_sdks();
        init_banners();
        init_interstitials();

        SessionManager.OnApplicationQuitEvent += on_application_quit_event_listener;
    }
        
    // Deactivates any currently executing mediation if there is one and loads
    // a new profile to start a mediation with.
    public void load_profile(string json_profile_in)
    {
        if (json_profile_in == m_curr_profile_json)
        {
            return;
        }

        uninit_profile();
        m_curr_profile_json = json_profile_in;
        m_curr_profile = AdSystemProfileParserJSON.parse(json_profile_in);
    }

    private void uninit_profile()
    {
        disable_banner(); 
        m_curr_profile = null;
        m_curr_profile_json = string.Empty;
    }

    private void add_profiles()
    {
        UnityEngine.Object[] list_profiles = Resources.LoadAll("AdProfiles", typeof(TextAsset));
        foreach (TextAsset profile in list_profiles)
        {
            if (profile == null)
            {
                continue;
            }

            remove_profile(profile.name);
            m_profiles.Add(profile.name, profile.text);
        }    
    }

    private void remove_profile(string profile_name)
    {
        if (m_profiles.ContainsKey(profile_name) == true)
        {
            m_profiles.Remove(profile_name);
        }
    }

    // Requests a profile from its name to be loaded into the executing ad system.
    // Returns whether a valid profile with that name existed.
    public bool request_profile(string profile_name)
    {
        if (m_profiles.ContainsKey(profile_name) == false)
        {
            return false;
        }
        load_profile(m_profiles[profile_name]);

        return true;
    }

    public void enable_test_mode(bool status)
    {
        m_test_mode = status;
    }

    private void on_application_quit_event_listener()
    {
        uninit_profile();
    }

    // Banners ----------------------------------------------------------------------------

    // Request a banner using the specified information.
    // Params:
    // json - A JSON object that names the platform (GC_PLATFORM_NAME) and holds all other parameters for the banner.
    public void request_banner(string json)
    {
        Hashtable hash_table = JSONUtility.decode_json(json) as Hashtable;
        string sdk_name = hash_table["GC_PLATFORM_NAME"] as string;
        foreach (AdWrapperBase curr_sdk in m_list_sdks)
        {
            if (curr_sdk.get_identity().Equals(sdk_name))
            {
                curr_sdk.create_platform_banner(hash_table);
            }
        }
    }

    // Request a interstitial using the specified information.
    // Params:
    // json - A JSON object that names the platform (GC_PLATFORM_NAME) and holds all other parameters for the interstitial.
    public void request_interstitial(string json)
    {
        Hashtable hash_table = JSONUtility.decode_json(json) as Hashtable;
        string sdk_name = hash_table["GC_PLATFORM_NAME"] as string;
        foreach (AdWrapperBase curr_sdk in m_list_sdks)
        {
            if (curr_sdk.get_identity().Equals(sdk_name))
            {
                curr_sdk.create_platform_interstitial(hash_table);
            }
        }
    }

    public void init_banners()
    {
        NetworkStateManager.OnConnectedEvent += on_connected_event_listener;
    }

    private void on_connected_event_listener(bool connected)
    {
        reset_banner_priority_cycle();
    }

    private void reset_banner_priority_cycle()
    {
        if (m_banner_mediation == null)
        {
            return;
        }
        string placement = m_banner_mediation.get_placement_alias();
        AdSystemBannerPosition position = m_curr_position;
        bool showing = m_banner_shown;
        
        disable_banner();
        enable_banner(placement, position);

        // Restore previous state
        if (showing)
        { 
            show_banner();
        }
        else
        {
            hide_banner();
        }
    }
        
    // Disables the adapter
    public void disable_banner()
    {
        if (m_banner_provider != null && m_banner_interface != null)
        {
            m_banner_interface.disable();

            m_banner_provider = null;
            m_banner_mediation = null;
            m_banner_interface = null;
        }
    }
        
    public void show_banner()
    {
        m_banner_shown = true;
        resolve_banner_visibility();
    }
        
    public void hide_banner()
    {
        m_banner_shown = false;
        resolve_banner_visibility();
    }

    // Internal calls are meant for things like showing and hiding the banner when the main menu is/isn't showing
    public void show_banner_internal()
    {
        m_banner_shown_internal = true;
        resolve_banner_visibility();
    }

    // Internal calls are meant for things like showing and hiding the banner when the main menu is/isn't showing
    public void hide_banner_internal()
    {
        m_banner_shown_internal = false;
        resolve_banner_visibility();
    }

    // Private function to handle resolution of the boolean calls
    public void resolve_banner_visibility()
    {
        if (m_banner_interface == null)
        {
            return;
        }

        if (m_banner_shown && m_banner_shown_internal)
        {
            m_banner_interface.show();
        }
        else
        {
            m_banner_interface.hide();
        }
    }
        
    // Jumps to the next banner
    public void next_banner()
    {
        if (m_banner_interface != null)
        {
            m_banner_interface.next();
        }
    }
        
    public void failedToLoadBanner(string provider_and_placement) 
    {
        if (m_banner_interface != null)
        {
            m_banner_interface.disable();
        }
        try_next_banner();
    }

    public void closedBanner(string provider_and_placement) {}

    public void displayedBanner(string provider_and_placement) {}

    public void clickedBanner(string provider_and_placement) {}

    public void loadedBanner(string provider_and_placement) 
    {
        resolve_banner_visibility();
    }

    public void bannerLeavingApplication(string provider_and_placement) {}

    public void rewardGranted(string reward_granted_json)
    {
        Hashtable hash_table = JSONUtility.decode_json(reward_granted_json) as Hashtable;

        string reward_granted_amount_string = hash_table[JSON_REWARD_AMOUNT_KEY] as string;
        int reward_granted = 0;
        bool parsed = !string.IsNullOrEmpty(reward_granted_amount_string) && int.TryParse(reward_granted_amount_string, out reward_granted);

        string provider_name = hash_table.ContainsKey(JSON_PROVIDER_NAME_KEY) ? hash_table[JSON_PROVIDER_NAME_KEY] as string : null;

        // delegate
        if (parsed)
            {
                if (s_reward_granted_event != null)
                {
                    RewardGrantedInfo info = new RewardGrantedInfo(provider_name, reward_granted);
                    s_reward_granted_event(ref info);
                }
            }
        else
        {
            string error_message = "Reward string failed to parse into an integer. String: " + reward_granted_amount_string;

            if (s_reward_failed_to_grant_event != null)
            {
                RewardFailedInfo info = new RewardFailedInfo(provider_name, error_message);
                s_reward_failed_to_grant_event(ref info);
            }
        }
    }

    public void rewardFailedToGrant(string reward_failed_json)
    {
        if (s_reward_failed_to_grant_event != null)
        {
            Hashtable hash_table = JSONUtility.decode_json(reward_failed_json) as Hashtable;

            string provider_name = hash_table.ContainsKey(JSON_PROVIDER_NAME_KEY) ? hash_table[JSON_PROVIDER_NAME_KEY] as string : null;
            string error_message = hash_table[JSON_REWARD_FAILED_MESSAGE_KEY] as string;
            if (string.IsNullOrEmpty(error_message))
            {
                error_message = "Unknown reward error; failure message was not provided";
            }

            // delegate
            RewardFailedInfo info = new RewardFailedInfo(provider_name, error_message);
            s_reward_failed_to_grant_event(ref info);
        }
    }

    // Interstitials ----------------------------------------------------------------------------

    public void init_interstitials()
    {
        SessionManager.OnApplicationResumeEvent += on_application_resume_interstitials;
    }
    
    public void on_application_resume_interstitials(bool should_start_new_session)
    {
        call_interstitial_unpaused();

        if (Platforms.platform == Platform.Android)
        {
            if (QuitOnInterstitial)
            {
                if (DateTime.Now > QuitTime.AddSeconds(MIN_TIME_SPAN_IN_SECONDS_TO_CANCEL_QUIT))
                {
                    on_user_avoided_quit_interstitial();
                }
            }
        }
    }

    private void track_interstitial_metrics(string provider_and_placement, string action_type)
    {
        if (Application.isEditor == true)
        {
            return;
        }

        if (provider_and_placement == string.Empty || action_type == string.Empty)
        {
            return;
        }

        string[] split_parts = provider_and_placement.Split('_');
        if (split_parts.Length > 0)
        {
            Metrics.track_event(new MetricEventData(split_parts[0], "Ads", action_type));
        }
    }

    // Called when an interstitial has failed to load
    public void failedToLoadInterstitial(string provider_and_placement)
    {
        track_interstitial_metrics(provider_and_placement, "InterstitialFailedToLoad");

        if (s_interstitial_mediation == null || m_interstitial_provider == null)
        {
            return;
        }

        string current_interstitial_key = m_interstitial_provider.m_provider + ": " + m_interstitial_provider.m_placement_id;
        if (current_interstitial_key == provider_and_placement || provider_and_placement.StartsWith(m_interstitial_provider.m_provider))
        {
            if (try_next_interstitial() == false)
            {
                m_interstitial_is_active = false;
                show_banner_internal();
            }
        }

        if (interstitial_failed_event != null)
        {
            interstitial_failed_event();
        }
    }

    // Called when an interstitial has loaded properly and is ready to go
    public void loadedInterstitial(string provider_and_placement)
    {
        // nothing happening here for the time being
    }

    // Called when an interstitial has loaded properly and is being shown on the screen
    public void displayedInterstitial(string provider_and_placement)
    {
        track_interstitial_metrics(provider_and_placement, "InterstitialDisplayed");

        if (interstitial_displayed_event != null)
            interstitial_displayed_event();
    }

    // Called if the ad is clicked
    public void clickedInterstitial(string provider_and_placement)
    {
        track_interstitial_metrics(provider_and_placement, "InterstitialClicked");
    }

    // Called when the user has finished watching the video and the ad has gone away
    public void dismissedInterstitial(string provider_and_placement)
    {
        track_interstitial_metrics(provider_and_placement, "InterstitialDismissed");

        // If we are in the process of quitting, quit now
        if (QuitOnInterstitial)
        {
            Application.Quit();
        }

        m_interstitial_is_active = false;
        show_banner_internal();

        if (interstitial_dismissed_event != null)
            interstitial_dismissed_event();
    }

    public bool is_interstitial_active()
    {
        return m_interstitial_is_active;
    }

    private void on_user_avoided_quit_interstitial()
    {
        // If this 20 seconds is over, we have to set this bool to false. Apps using interstitials will subscribe and
        // set their bool that allows a quit to false so they can quit reliably.
        QuitOnInterstitial = false;

        // delegate
        if ( interstitial_quit_cancelled_event != null )
        {
            interstitial_quit_cancelled_event();
        }
    }

	/// <summary>
	/// Quit the executing game. Only quits after showing an interstitial first if the player
	/// is online.
	/// </summary>
	public void quit_game()
    {        
        QuitTime = DateTime.Now;

        // Once the event function is called, we just wait for that and disregard all remaining fail safes
        if (QuitOnInterstitial == true)
        {
            return;
        }

        if (NetworkStateManager.isConnected == false)
        {
            Application.Quit();
        }
        else
        {
            QuitOnInterstitial = true;

            // show_interstitial kicks off the request_interstitial process
            if (show_interstitial(QUIT_GAME_INTERSTITIAL_PLACEMENT) == false)
            {
                Application.Quit();
            }

            // Start a fail-safe for quitting. If we aren't still quitting after this time is up,
            // something screwed up internally and we just quit instead.
            StartCoroutine(quitting_timeout_coroutine());
        }        
    }

    private IEnumerator quitting_timeout_coroutine()
    {
        if (!m_quitting_timer_running)
        {
            m_quitting_timer_running = true;

            int quitting_popup_timer = 0;
            while (quitting_popup_timer < SECONDS_TO_WAIT_FOR_QUIT_INTERSTITIAL)
            {
                yield return new WaitForSeconds( 1f );
                // QuitOnInterstitial is cleared when the user avoided the quit interstitial
                if (!QuitOnInterstitial)
                {
                    m_quitting_timer_running = false;
                    yield break; // just leave!
                }
                ++quitting_popup_timer;
            }

            m_quitting_timer_running = false; // Doesn't really matter at this point

            Application.Quit();
        }
    }
}

/// <summary>
/// Set of data to send along with the reward event.
/// </summary>
public struct RewardGrantedInfo
{
    /// <summary>
    /// Gets the name of the provider for which the reward is associated.
    /// </summary>
    /// <value>The name of the provider.</value>
    public readonly string m_provider_name;
    /// <summary>
    /// Gets the reward amount in integer units.
    /// </summary>
    /// <value>The reward amount.</value>
    public readonly int m_reward_amount;

    /// <summary>
    /// Initializes a new granted instance of the <see cref="RewardGrantedInfo"/> struct.
    /// </summary>
    /// <param name="provider_name">Provider name.</param>
    /// <param name="reward_amount">Reward amount.</param>
    public RewardGrantedInfo(string provider_name, int reward_amount)
    {
        this.m_provider_name = provider_name;
        this.m_reward_amount = reward_amount;
    }
}

/// <summary>
/// Set of data to send along with the reward event.
/// </summary>
public struct RewardFailedInfo
{
    /// <summary>
    /// Gets the name of the provider for which the reward is associated.
    /// </summary>
    /// <value>The name of the provider.</value>
    public readonly string m_provider_name;
    /// <summary>
    /// Gets the message indicating why the reward failed to be granted.
    /// </summary>
    /// <value>The error message.</value>
    public readonly string m_error_message;

    /// <summary>
    /// Initializes a new failed instance of the <see cref="RewardFailedInfo"/> struct.
    /// </summary>
    /// <param name="provider_name">Provider name.</param>
    /// <param name="error_message">Reward failure explanation.</param>
    public RewardFailedInfo(string provider_name, string error_message)
    {
        this.m_provider_name = provider_name;
        this.m_error_message = error_message;
    }
}
