/*
 * Holds a parsed ad profile: ID tables for each provider, and mediations that group ad providers
 * under a placement alias and a service type. A mediation picks providers in descending numeric
 * priority, choosing at random among providers that share a priority. It keeps the last priority
 * tried in m_curr_priority, so get_next_provider carries on below it. Callers start with
 * get_first_provider and keep calling get_next_provider until it returns null.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class AdProviderInfo
{
    public string	              m_name = string.Empty;
    /// <summary>
    /// Holds every key of an ID block except Provider, mapped to its value, for example BannerID to
    /// the banner unit ID.
    /// </summary>
    public Dictionary<string, string> m_ids;

    public AdProviderInfo()
    {
        m_name = string.Empty;
        m_ids  = new Dictionary<string, string>();
    }
}

// A provider is one specific ad network.
public class AdProvider
{
    public string m_provider;
    /// <summary>
    /// Larger values are tried first; a provider with a negative priority is never selected by
    /// get_next_highest_priority.
    /// </summary>
    public int m_priority;
    public string m_placement_id;
    public string m_params;
}

// A mediation is a group of providers. The mediation is active when one
// provider is enabled.
public class AdMediation
{
    public enum ServiceType
	{
        /// <summary>
        /// Interstitial is the first member, so a mediation whose ServiceType is missing or
        /// unrecognized stays an interstitial.
        /// </summary>
        Interstitial, 
        OfferWall, 
        MoreGames, 
        Banner
    }

    public ServiceType m_type;
    public string m_placement_alias = string.Empty;
    public List<AdProvider> m_list_providers = new List<AdProvider>();
    public AdLimiterSet m_limiter;
    /// <summary>
    /// Starts at int.MaxValue, so calling get_next_provider before anything else behaves like
    /// get_first_provider.
    /// </summary>
    public int m_curr_priority = int.MaxValue;
    private System.Random m_rng = new System.Random();

    public string get_placement_alias()
    {
        return m_placement_alias;
    }

    public void add_provider(AdProvider provider)
    {
        m_list_providers.Add(provider);
    }

    public bool is_match(string placement_alias, AdMediation.ServiceType type)
    {
        if (placement_alias == m_placement_alias && type == m_type)
        {
            return true;
        }

        return false;
    }

    public int get_highest_priority()
    {
        return get_next_highest_priority(int.MaxValue);
    }

    public int get_next_highest_priority(int priority_in)
    {
        // Returns the largest priority strictly below priority_in, or -1 if there is none; with
        // priorities 1, 2, 2 the calls give 2, then 1 below 2, then -1 below 1.
        int priority = -1;

        foreach (AdProvider curr_provider in m_list_providers)
        {
            if (curr_provider.m_priority > priority && curr_provider.m_priority < priority_in)
            {
                priority = curr_provider.m_priority;
            }
        }

        return priority;
    }

    public AdProvider get_provider(int priority_in)
    {
        double provider_count = 0;
        // Stored even when no provider has this priority, so once the list is exhausted
        // m_curr_priority becomes -1.
        m_curr_priority = priority_in;
        foreach(AdProvider curr_provider in m_list_providers)
        {
            if (curr_provider.m_priority == priority_in)
            {
                ++provider_count;
            }
        }

        // Generate a random number from 0.0 to 1.0.  Then take the number of items with the specified priority and divide
        // one by that number.  Result is that the priorities are given an equal chance of being selected.
        double random_value = m_rng.NextDouble();
        // With no matching provider the count is 0 and the loop below never subtracts anything, so
        // null is returned.
        double provider_chance = 1.0 / provider_count;

        foreach (AdProvider curr_provider in m_list_providers)
        {
            if (curr_provider.m_priority == priority_in)
            {
                random_value -= provider_chance;

                // Example with three providers at one priority: the chance is about 0.333, and a
                // roll of 0.5 drops to about 0.167, then to -0.167, so the second provider is
                // returned.
                if (random_value <= 0.0)
                {
                    return curr_provider;
                }
            }
        }

        return null;
    }

    public int get_curr_priority()
    {
        return m_curr_priority;
    }
        
    public AdProvider get_first_provider()
    {
        return get_provider(get_highest_priority());
    }

    public AdProvider get_next_provider()
    {
        return get_provider(get_next_highest_priority(m_curr_priority));
    }
}

// An ad system profile is a mediation with specialized settings.
public class AdSystemProfile
{
    private string m_name = string.Empty;
    public string Name
    {
        get
        {
            return m_name;
        }
    }
    public AdLimiterSet m_limiter_interstitial;
    public AdLimiterSet m_limiter_offerwall;
    public AdLimiterSet m_limiter_banner;
    private List<AdMediation> m_mediations = new List<AdMediation>();
    private List<AdProviderInfo> m_provider_info = new List<AdProviderInfo>();

    public AdSystemProfile(string name_in)
    {
        m_name = name_in;
    }

    public void add_mediation(AdMediation mediation)
    {
        m_mediations.Add(mediation);
    }

    public void add_provider_info(AdProviderInfo info)
    {
        m_provider_info.Add(info);
    }

    public Dictionary<string, string> get_provider_info(string provider_name)
    {
        foreach (AdProviderInfo curr_info in m_provider_info)
        {
            if (curr_info.m_name == provider_name)
            {
                return curr_info.m_ids;
            }
        }
        return null;
    }

    public bool is_provider_active(string provider_name) 
    {
        return !(get_provider_info(provider_name) == null);
    }

    public AdMediation get_mediation(string placement_alias, AdMediation.ServiceType type)
    {
        foreach (AdMediation curr_mediation in m_mediations)
        {
            // Returns the first match, so a later mediation with the same alias and type is never
            // reached.
            if (curr_mediation.is_match(placement_alias, type))
            {
                return curr_mediation;
            }
        }

        return null;
    }
}
