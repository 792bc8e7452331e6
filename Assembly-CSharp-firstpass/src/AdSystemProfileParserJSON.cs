/*
 * Turns a profile JSON string into an AdSystemProfile. The top-level object must hold exactly one
 * key, taken as the profile name, and its value must be an array of single-key objects. Each
 * object's key decides whether it fills a global limiter set, adds a mediation with its providers
 * and limiters, or adds a provider ID block. Unknown keys are ignored, but an empty object in the
 * profile array or in a limiter list makes the whole profile or limiter set come back null. Values
 * are cast directly, so a value of the wrong JSON type throws an InvalidCastException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

// Parses the JSON for an Ad system.
// Here is an annotated example of what the JSON should look like:
/*
  "Ad System Mediation": [
    {
      "GlobalLimiter.Interstitial": [
        {"Timeout":{"Seconds":120.0}},
        {"MaxPerPeriod":{"Times":2, "Seconds":120.0}}
      ]
    },
    {
      "Mediation": {
        "ServiceType":"Interstitial",
        "PlacementAlias":"LevelSelectBox",
        "Limiter":
        [
          {"MaxPerPeriod":{"Times":1, "Seconds":10.0}},
          {"IgnoreGlobal":{}},
          {"HasInternet":{}}
        ],
        "Providers": {
          "AppLovin": {"Priority"   : 1, "PlacementID"  : null},
          "ChartBoost": {"Priority"   : 2, "PlacementID"  : null},
          "AdMob": {"Priority"   : 2, "PlacementID"  : "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX"}
        }
      }
    },
    {
      "ID": {
        "Provider":"AdMob",
        "BannerID":"ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX",
        "InterstitialID":"ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX"
      }
    }
  ]
 */

public class AdSystemProfileParserJSON
{

	/// <summary>
	/// Parses the Ad System profile and returns an AdSystemProfile
	/// </summary>
	/// <returns>The profile.</returns>
	/// <param name="json_profile_in">Ad System profile as JSON</param>
	public static AdSystemProfile parse(string json_profile_in)
    {
        Hashtable complete_profile = JSONUtility.decode_json(json_profile_in) as Hashtable;
        // Any other number of top-level keys, including an empty object, yields null.
        if (complete_profile.Count != 1)
        {
            return null;
        }

        // name of profile is at the top
        IEnumerator complete_keys_enum = complete_profile.Keys.GetEnumerator();
        if (complete_keys_enum.MoveNext() == false)
        {
            return null;
        }
        string profile_name = (string)complete_keys_enum.Current;
        ArrayList profile_content = (ArrayList)complete_profile[profile_name];
        AdSystemProfile profile = new AdSystemProfile(profile_name);

        // now go through the ad system mediation items...
		foreach (Hashtable content_item in profile_content)
        {
            IEnumerator content_key_enum = content_item.Keys.GetEnumerator();
            if (content_key_enum.MoveNext() == false)
            {
                // Returns null for the whole profile, discarding every item parsed so far.
                return null;
            }

            // Only the first key each object yields is read; if an object has more than one key,
            // which one is used depends on Hashtable enumeration order.
            string curr_key = (string)content_key_enum.Current;
            if (curr_key == "GlobalLimiter.Interstitial")
            {
                // A second GlobalLimiter entry of the same kind replaces the earlier set.
                profile.m_limiter_interstitial = parse_limiters((ArrayList)content_item[curr_key]);
            }
            else if (curr_key == "GlobalLimiter.OfferWall")
            {
                profile.m_limiter_offerwall = parse_limiters((ArrayList)content_item[curr_key]);
            }
            else if (curr_key == "GlobalLimiter.Banner")
            {
                profile.m_limiter_banner = parse_limiters((ArrayList)content_item[curr_key]);
            }
            else if (curr_key == "Mediation")
            {
                // Each Mediation item adds another mediation; AdSystemProfile.get_mediation
                // returns the first one with a matching alias and type.
                parse_mediation(profile, (Hashtable)content_item[curr_key]);
            }
            else if (curr_key == "ID")
            {
                parse_id(profile, (Hashtable)content_item[curr_key]);
            }
        }

        return profile;
    }

	/// <summary>
	/// Parses the mediation portion of the profile.
	/// </summary>
	/// <param name="profile">Profile.</param>
	/// <param name="data">JSON for the mediation aspect of the profile.</param>
	static void parse_mediation(AdSystemProfile profile, Hashtable data)
    {
        AdMediation mediation = new AdMediation();
        // Added before its fields are set; the loop below fills it in place, and the keys may
        // arrive in any order because each one sets a different field.
        profile.add_mediation(mediation);

        IEnumerator key_enum = data.Keys.GetEnumerator();
        while (key_enum.MoveNext())
        {
            string curr_key = (string)key_enum.Current;

            if (curr_key == "ServiceType")
            {
                string curr_val_string = (string)data[curr_key];
                // Any other value, including MoreGames, leaves m_type at its default of
                // Interstitial.
                if (curr_val_string == "Interstitial")
                {
                    mediation.m_type = AdMediation.ServiceType.Interstitial;
                }
                else if (curr_val_string == "OfferWall")
                {
                    mediation.m_type = AdMediation.ServiceType.OfferWall;
                }
                else if (curr_val_string == "Banner")
                {
                    mediation.m_type = AdMediation.ServiceType.Banner;
                }
            }
            else if (curr_key == "PlacementAlias")
            {
                mediation.m_placement_alias = (string)data[curr_key];
            }
            else if (curr_key == "Limiter")
            {
                mediation.m_limiter = parse_limiters((ArrayList)data[curr_key]);
            }
            else if (curr_key == "Providers")
            {
                parse_providers(mediation, (Hashtable)data[curr_key]);
            }
        }
    }

    static void parse_id(AdSystemProfile profile, Hashtable data)
    {
        AdProviderInfo info = new AdProviderInfo();
        profile.add_provider_info(info);

        IEnumerator key_enum = data.Keys.GetEnumerator();
        while (key_enum.MoveNext())
        {
            string curr_key = (string)key_enum.Current;
            // Every value in an ID block is cast to string, including Provider.
            string curr_val_string = (string)data[curr_key];

            if (curr_key == "Provider")
            {
                info.m_name = curr_val_string;
            }
            else
            {
                // The keys come from a Hashtable, so they are unique and Add cannot collide; for
                // the example's ID block this stores BannerID and InterstitialID under the name
                // AdMob.
                info.m_ids.Add(curr_key, curr_val_string);
            }
        }
    }

    static void parse_providers(AdMediation mediation, Hashtable data)
    {
        IEnumerator key_enum = data.Keys.GetEnumerator();
        while (key_enum.MoveNext())
        {
            // Creates one provider per key, named by the key, for example AppLovin with priority
            // 1; a provider with no Priority keeps 0.
            AdProvider provider = new AdProvider();
            mediation.add_provider(provider);

            string curr_key = (string)key_enum.Current;
            provider.m_provider = curr_key;

            parse_provider_properties(provider, (Hashtable)data[curr_key]);
        }
    }

    static void parse_provider_properties(AdProvider provider, Hashtable data)
    {
        IEnumerator key_enum = data.Keys.GetEnumerator();
        while (key_enum.MoveNext())
        {
            string curr_key = (string)key_enum.Current;

            if (curr_key == "Priority")
            {
                // JSON numbers arrive as double; Convert.ToInt32 rounds to the nearest integer
                // with ties going to even, so 2.5 becomes 2 and 3.5 becomes 4.
                provider.m_priority = Convert.ToInt32((double)data[curr_key]);
            }
            else if (curr_key == "PlacementID")
            {
                // A JSON null, as in the example, stores null.
                provider.m_placement_id = (string)data[curr_key];
            }
            else if (curr_key == "Params")
            {
                provider.m_params = (string)data[curr_key];
            }
        }
    }

    static AdLimiterSet parse_limiters(ArrayList data)
    {
        AdLimiterSet set = new AdLimiterSet();

        foreach (Hashtable curr_item in data)
        {
            IEnumerator key_enum = curr_item.Keys.GetEnumerator();
            if (key_enum.MoveNext() == false)
            {
                // An empty object anywhere in the list discards the entire set, including limiters
                // already added.
                return null;
            }

            string limiter_name = key_enum.Current as string;
            AdLimiter limiter = null;

            // Unrecognized names leave limiter null and are skipped without error.
            switch (limiter_name)
            {
                case "Skip":
                    {
                        limiter = new AdLimiterSkip();
                        break;
                    }
                case "Timeout":
                    {
                        limiter = new AdLimiterTimeout();
                        break;
                    }
                case "MaxPerPeriod":
                    {
                        limiter = new AdLimiterMaxPerPeriod();
                        break;
                    }
                case "IgnoreGlobal":
                    {
                        limiter = new AdLimiterIgnoreGlobal();
                        break;
                    }
                case "HasInternet":
                    {
                        limiter = new AdLimiterHasInternet();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

			if (limiter != null)
			{			
				// The value is passed as a Hashtable, so the {} in IgnoreGlobal gives an empty
				// table, while a value that is not an object becomes null through the as-cast.
				limiter.parse_parameters(curr_item[limiter_name] as Hashtable);
                // Limiters are added in the order they appear in the JSON array.
                set.add_limiter(limiter);
            }
        }

        return set;
    }

}
