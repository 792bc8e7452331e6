using UnityEngine;
using System;
using System.Collections;

public class AdSystem : MonoBehaviour
{
    public const string AD_SYSTEM_MANAGER_NAME = "AdSystem";

    private static AdSystem s_instance;

    private static float m_last_interstitial_time = -1f;

    private AdSystemCore           m_core;
    private AdSystemBannerPosition m_banner_position;

    private float m_ad_system_busy_timeout = 4f;
    private bool m_ad_system_busy = false;

    private int m_interstitials_disabled_ref = 0;
    public static bool can_press_tapjoy_while_ad_sys_is_busy = false;

    #region Public Interface
    /// <summary>
    /// This event is sent after an interstitial fails to load.
    /// </summary>
    public static event Action OnInterstitialFailedEvent
    {
        add
        {
            AdSystem.Instance.m_core.OnInterstitialFailedEvent += value;
        }
        remove
        {
            AdSystem.Instance.m_core.OnInterstitialFailedEvent -= value;
        }
    }

    /// <summary>
    /// This event is sent when an interstitial has been displayed on the screen to a user.
    /// </summary>
    public static event Action OnInterstitialDisplayedEvent
    {
        add
        {
            AdSystem.Instance.m_core.OnInterstitialDisplayedEvent += value;
        }
        remove
        {
            AdSystem.Instance.m_core.OnInterstitialDisplayedEvent -= value;
        }
    }

    /// <summary>
    /// This event is sent when an interstitial has completed and the user is being returned to your application.
    /// </summary>
    public static event Action OnInterstitialDismissedEvent
    {
        add
        {
            AdSystem.Instance.m_core.OnInterstitialDismissedEvent += value;
        }
        remove
        {
            AdSystem.Instance.m_core.OnInterstitialDismissedEvent -= value;
        }
    }


    /// <summary>
    /// This event is sent when an interstitial has been canceled.
    /// </summary>
    public static event Action OnInterstitialQuitCancelledEvent
    {
        add
        {
            AdSystem.Instance.m_core.OnInterstitialQuitCancelledEvent += value;
        }
        remove
        {
            AdSystem.Instance.m_core.OnInterstitialQuitCancelledEvent -= value;
        }
    }


    /// <summary>
    /// This event is sent after an incentivized trigger has been fired and the Reward has been sent.
    /// </summary>
    public static event AdSystemCore.RewardGrantedAction OnRewardGrantedEvent
    {
        add
        {
            AdSystem.Instance.m_core.OnRewardGrantedEvent += value;
        }
        remove
        {
            AdSystem.Instance.m_core.OnRewardGrantedEvent -= value;
        }
    }

    /// <summary>
    /// This event is sent to indicate that a reward grant operation has been underway, but failed.
    /// </summary>
    public static event AdSystemCore.RewardFailedAction OnRewardFailedToGrantEvent
    {
        add
        {
            AdSystem.Instance.m_core.OnRewardFailedToGrantEvent += value;
        }
        remove
        {
            AdSystem.Instance.m_core.OnRewardFailedToGrantEvent -= value;
        }
    }

    /// <summary>
    /// Cache an interstitial
    /// </summary>
    public static void cache_interstitial(string placement_alias)
    {
        AdSystem.Instance.m_core.cache_interstitial(placement_alias);
    }

    /// <summary>
    /// Show a named interstitial
    /// </summary>
    public static bool show_interstitial(string placement_alias)
    {
        //interstitial timing:
        if (placement_alias == "default")
        {
            TimeSpan since_install = System.DateTime.Now.Subtract(TimeUtility.get_install_datetime("install_time", System.DateTime.Now));
            if (since_install.TotalMinutes < ABVariables.MINUTES_UNTIL_INTERSTIALS_NEW.Value)
                return false;

            TimeSpan since_update = System.DateTime.Now.Subtract(TimeUtility.get_update_datetime("update_time", System.DateTime.Now));
            if (since_update.TotalMinutes < ABVariables.MINUTES_UNTIL_INTERSTIALS_UP.Value)
                return false;

            if (m_last_interstitial_time != -1d && 
                UnityEngine.Time.time - m_last_interstitial_time < ABVariables.INTERSTITIAL_COOLDOWN.Value)
            {
                return false;
            }
        }
        

        if(Instance.m_interstitials_disabled_ref > 0)
        {
            return false;
        }

        if(ad_system_is_busy())
        {
			if (placement_alias == "default_incentivized")
            {
                if (!can_press_tapjoy_while_ad_sys_is_busy)
                    return false;
            }
            else
            {
                return false;
            }
        }
        

        if (placement_alias == "default")
            m_last_interstitial_time = UnityEngine.Time.time;
        

        Instance.m_core.show_interstitial(placement_alias);

        return true;
    }

    /// <summary>
    /// This buys us a bit of time when we've queued up an ad and we know the audience left or it appears so.
    /// </summary>
    public static void quit_game()
    {
        AdSystem.Instance.m_core.quit_game();
    }

    /// <summary>
    /// Places a new Banner somewhere on the screen.
    /// </summary>
    /// <param name="placement_alias">The placement of the banner</param>
    /// <returns>True if a banner was created and false otherwise</returns>
	public static bool enable_banner(string placement_alias)
    {
        return AdSystem.Instance.m_core.enable_banner(placement_alias, Instance.m_banner_position);
    }

    /// <summary>
    /// removes the currently active banner from the screen
    /// </summary>
    public static void disable_banner()
    {
        AdSystem.Instance.m_core.disable_banner();
    }

    /// <summary>
    /// Shows the currently enabled banner
    /// </summary>
    public static void show_banner()
    {
        AdSystem.Instance.m_core.show_banner();
    }

    /// <summary>
    /// Hides the currently enabled banner
    /// </summary>
    public static void hide_banner()
    {
        AdSystem.Instance.m_core.hide_banner();
    }

    /// <summary>
    /// empties the banner pool scheduled to be shown again on refresh
    /// </summary>
    public static void next_banner()
    {

        AdSystem.Instance.m_core.next_banner();
    }

    

    /// <summary>
    /// Set were the banner will be placed.
    /// </summary>
    /// <param name="position">Bottom or Top</param>
    public static void set_banner_position(AdSystemBannerPosition position)
    {
        AdSystem.Instance.m_banner_position = position;
    }

    /// <summary>
    /// Method to request a Banner AdProfile
    /// </summary>
    /// <param name="profile_name">the name of the profile that is to be requested</param>

    public static bool request_profile(string profile_name)
    {
        return AdSystem.Instance.m_core.request_profile(profile_name);
    }


    public static bool ad_system_is_busy()
    {
        bool return_value = AdSystem.Instance.m_ad_system_busy;
        if (!return_value)
        {
            AdSystem.Instance.m_ad_system_busy = true;
            AdSystem.Instance.StartCoroutine(AdSystem.Instance.ad_system_busy_waiter());
        }
        return return_value;
    }
    private IEnumerator ad_system_busy_waiter()
    {
        yield return new WaitForSeconds(AdSystem.Instance.m_ad_system_busy_timeout);
        AdSystem.Instance.m_ad_system_busy = false;
    }


    public static void enable_interstitials()
    {
        if (AdSystem.Instance.m_interstitials_disabled_ref > 0)
            AdSystem.Instance.m_interstitials_disabled_ref--;
    }

    public static void disable_interstitials()
    {
        AdSystem.Instance.m_interstitials_disabled_ref++;
    }

    public static bool is_interstitial_active()
    {
        return AdSystem.Instance.m_core.is_interstitial_active();
    }

    #region Private Interface

    private static AdSystem Instance
    {
        get
        {
            if (AdSystem.s_instance == null)
            {
                GameObject manager_game_obj = GameObject.Find(AD_SYSTEM_MANAGER_NAME);
                if (manager_game_obj == null)
                {
                    manager_game_obj = new GameObject(AD_SYSTEM_MANAGER_NAME);
                }

                AdSystem.s_instance = manager_game_obj.GetComponent<AdSystem>();
                if (AdSystem.s_instance == null)
                    AdSystem.s_instance = manager_game_obj.AddComponent<AdSystem>();
                GameObject.DontDestroyOnLoad(manager_game_obj);

            }

            return AdSystem.s_instance;
        }
    }

    private void Awake()
    {
        if (AdSystem.Instance.m_core == null)
        {
            AdSystem.Instance.m_core = base.gameObject.AddComponent<AdSystemCore>();
        }
    }
    #endregion Private Interface
    #endregion Public Interface
}
