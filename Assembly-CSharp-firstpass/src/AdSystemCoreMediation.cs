using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using System;
using System.Collections.ObjectModel;

// The mediation half of the ad system core: picks the current profile's mediation for a
// placement, gates it with its limiters and walks its providers by priority until one of
// the ad SDKs takes the request.
public partial class AdSystemCore : MonoBehaviour
{
    // Takes the ad SDKs of the project and initializes each of them. The SDKs report back
    // to the game object named "AdSystem".
    public void init_sdks()
    {
        m_list_sdks = AdSystemConfig.AdSDKs;
        foreach (AdWrapperBase curr_sdk in m_list_sdks)
        {
            if (curr_sdk == null)
            {
                continue;
            }

            curr_sdk.initialize(AdSystem.AD_SYSTEM_MANAGER_NAME);
            if (m_test_mode)
            {
                curr_sdk.enable_test_mode();
            }
        }
    }

    // Returns the ad SDK with the given identity, or null if the project has none.
    private AdWrapperBase get_sdk(string identity)
    {
        foreach (AdWrapperBase curr_sdk in m_list_sdks)
        {
            if (curr_sdk != null && curr_sdk.get_identity().Equals(identity))
            {
                return curr_sdk;
            }
        }

        return null;
    }

    // Banners ----------------------------------------------------------------------------

    // Enables the banner mediation of the current profile for the placement.
    // Returns whether a banner was created.
    public bool enable_banner(string placement_alias, AdSystemBannerPosition position)
    {
        if (m_curr_profile == null)
        {
            return false;
        }

        AdMediation mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Banner);
        if (mediation == null)
        {
            return false;
        }

        AdLimiterSet limiter = (mediation.m_limiter != null) ? mediation.m_limiter : new AdLimiterSet();
        AdLimiterSet global_set = (m_curr_profile.m_limiter_banner != null) ? m_curr_profile.m_limiter_banner : new AdLimiterSet();
        if (limiter.should_show(global_set) == false)
        {
            return false;
        }

        disable_banner();

        m_banner_mediation = mediation;
        m_curr_position = position;
        if (enable_banner_provider(mediation.get_first_provider()) == false)
        {
            return false;
        }

        limiter.shown(global_set);
        return true;
    }

    // Moves on to the next provider of the banner mediation.
    // Returns whether one of them created a banner.
    public bool try_next_banner()
    {
        if (m_banner_mediation == null)
        {
            return false;
        }

        return enable_banner_provider(m_banner_mediation.get_next_provider());
    }

    // Enables the banner of the first provider, from the given one on down the priorities,
    // whose SDK creates one.
    private bool enable_banner_provider(AdProvider provider)
    {
        while (provider != null)
        {
            IBanner banner = get_sdk(provider.m_provider) as IBanner;
            if (banner != null && banner.enable(AdSystemConfig.BannerCycleRefreshFrequency, m_curr_position, provider.m_params))
            {
                m_banner_provider = provider;
                m_banner_interface = banner;
                resolve_banner_visibility();
                return true;
            }

            provider = m_banner_mediation.get_next_provider();
        }

        m_banner_provider = null;
        m_banner_interface = null;
        return false;
    }

    // Interstitials ----------------------------------------------------------------------------

    // Returns the current profile's interstitial (or offer wall) mediation for the placement.
    private AdMediation get_interstitial_mediation(string placement_alias, out AdLimiterSet global_set)
    {
        global_set = m_curr_profile.m_limiter_interstitial;
        AdMediation mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Interstitial);
        if (mediation == null)
        {
            global_set = m_curr_profile.m_limiter_offerwall;
            mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.OfferWall);
        }

        return mediation;
    }

    // Shows the interstitial mediation of the current profile for the placement.
    // Returns whether an ad SDK was asked to show it.
    public bool show_interstitial(string placement_alias)
    {
        if (m_curr_profile == null)
        {
            return false;
        }

        AdLimiterSet global_set;
        AdMediation mediation = get_interstitial_mediation(placement_alias, out global_set);
        if (mediation == null)
        {
            return false;
        }

        AdLimiterSet limiter = (mediation.m_limiter != null) ? mediation.m_limiter : new AdLimiterSet();
        if (global_set == null)
        {
            global_set = new AdLimiterSet();
        }
        if (limiter.should_show(global_set) == false)
        {
            return false;
        }

        s_interstitial_mediation = mediation;
        if (show_interstitial_provider(mediation.get_first_provider()) == false)
        {
            return false;
        }

        limiter.shown(global_set);
        return true;
    }

    // Asks the first provider of the placement's interstitial mediation to cache its ad.
    public void cache_interstitial(string placement_alias)
    {
        if (m_curr_profile == null)
        {
            return;
        }

        AdLimiterSet global_set;
        AdMediation mediation = get_interstitial_mediation(placement_alias, out global_set);
        if (mediation == null)
        {
            return;
        }

        AdProvider provider = mediation.get_first_provider();
        while (provider != null)
        {
            IInterstitial interstitial = get_sdk(provider.m_provider) as IInterstitial;
            if (interstitial != null)
            {
                interstitial.cache(provider.m_placement_id);
                return;
            }

            provider = mediation.get_next_provider();
        }
    }

    // Moves on to the next provider of the interstitial mediation. Doesn't when the player
    // has dropped a coin since the last try and that is switched on.
    // Returns whether an ad SDK was asked to show it.
    public bool try_next_interstitial()
    {
        if (s_interstitial_mediation == null)
        {
            return false;
        }

        if (m_dont_get_next_interstitial_while_dropping_coins && m_dropped_a_coin_since_last_try)
        {
            m_interstitial_provider = null;
            return false;
        }

        return show_interstitial_provider(s_interstitial_mediation.get_next_provider());
    }

    // Shows the interstitial of the first provider, from the given one on down the priorities,
    // that has an ad SDK.
    private bool show_interstitial_provider(AdProvider provider)
    {
        while (provider != null)
        {
            IInterstitial interstitial = get_sdk(provider.m_provider) as IInterstitial;
            if (interstitial != null)
            {
                // Set before the SDK is asked, since it may report a failure at once.
                m_interstitial_provider = provider;
                m_interstitial_is_active = true;
                m_dropped_a_coin_since_last_try = false;
                hide_banner_internal();

                interstitial.show(provider.m_placement_id);
                return true;
            }

            provider = s_interstitial_mediation.get_next_provider();
        }

        m_interstitial_provider = null;
        return false;
    }

    // Tells the SDK of the current interstitial that the application came back.
    public void call_interstitial_unpaused()
    {
        if (m_interstitial_provider == null)
        {
            return;
        }

        IInterstitial interstitial = get_sdk(m_interstitial_provider.m_provider) as IInterstitial;
        if (interstitial != null)
        {
            interstitial.unpaused();
        }
    }
}
