/*
 * Serves per-platform third-party identifiers and keys from a ScriptableObject asset loaded
 * through Resources. The asset holds a list of platform entries, and each entry pairs a platform
 * name with a collection of AppID records. The serialized m_platform_name picks which entry every
 * lookup reads. A caller passes a ValidAppIDs value, which is turned into a string name through
 * APP_ID_ENUMS_TO_NAMES and then matched, ignoring case, in the chosen platform's collection. The
 * singleton is loaded on first access and each collection is sorted once at load, and a missing
 * platform or name yields null rather than an error.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Singleton asset: every public lookup goes through the static Instance, so the fields below are
/// read from whatever object Resources.Load returned.
/// </summary>
public class AppIDs : ScriptableObject
{
    /// <summary>
    /// Serialized pair of a platform name and its ID collection; a list of these is stored in place
    /// of a dictionary, which Unity's serializer cannot store.
    /// </summary>
    [Serializable]
    private class GDataKeyValuePair
    {
        /// <summary>
        /// Compared ignoring case in get_platform_collection, so "Android" and "android" select the
        /// same entry.
        /// </summary>
        [SerializeField] public string m_platform_name;
        /// <summary>
        /// Initialized inline so a pair made through the constructor never holds a null collection.
        /// </summary>
        [SerializeField] public PlatformAppIDCollection m_app_ids = new PlatformAppIDCollection();

        public GDataKeyValuePair(string platform_name)
        {
            m_platform_name = platform_name;
        }
    }

    /// <summary>
    /// Wraps the AppID list for one platform and answers lookups by name or by enum.
    /// </summary>
    [Serializable]
    private class PlatformAppIDCollection
    {
        /// <summary>
        /// Every lookup scans this list linearly; its order comes only from the sort run at load.
        /// </summary>
        [SerializeField] private List<AppID> m_gdata_app_ids = new List<AppID>();

        public PlatformAppIDCollection() { }

        /// <summary>
        /// Adds only when no entry with the same name, ignoring case, exists yet; a later duplicate
        /// is dropped silently and the first value is kept.
        /// </summary>
        public void add_app_id(AppID id)
        {
            AppID existing_id = find_id_by_name(id.Name);
            if (existing_id == null)
            {
                m_gdata_app_ids.Add(id);
            }
        }

        /// <summary>
        /// Returns the first entry whose Name matches under ordinal, case-insensitive comparison,
        /// or null when none does.
        /// </summary>
        public AppID find_id_by_name(string name)
        {
            return m_gdata_app_ids.Find(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a ValidAppIDs value that has no
        /// row in APP_ID_ENUMS_TO_NAMES, so every enum member that is looked up needs a row there.
        /// </summary>
        public AppID find_id_by_enum(ValidAppIDs app_id)
        {
            return find_id_by_name(APP_ID_ENUMS_TO_NAMES[app_id]);
        }

        /// <summary>
        /// Orders entries by Name with String.CompareTo, which is culture-sensitive; load_asset
        /// calls it once per collection.
        /// </summary>
        public void sort_collection_by_name()
        {
            m_gdata_app_ids.Sort((x, y) => x.Name.CompareTo(y.Name));
        }
    }

    /// <summary>
    /// Stays null until a load succeeds, so Instance retries Resources.Load on every access while
    /// the asset is absent.
    /// </summary>
    private static AppIDs s_instance;

    /// <summary>
    /// Resources.Load takes a path relative to a Resources folder and without an extension, which
    /// is why loading uses ASSET_FILE_NAME and not this full path.
    /// </summary>
    public static readonly string ASSET_FILE_PATH = @"Assets/Resources/AppIDs.asset";
    public static readonly string ASSET_FILE_NAME = "AppIDs";

    /// <summary>
    /// Maps enum values to the names stored in the asset; lookups compare these names ignoring
    /// case, so their casing need not match the asset's.
    /// </summary>
    private static readonly Dictionary<ValidAppIDs, string> APP_ID_ENUMS_TO_NAMES = new Dictionary<ValidAppIDs, string>()
    {
        { ValidAppIDs.AarkiClientSecurityID,        "aarki_client_security_id"       },
        { ValidAppIDs.AarkiPlacementID,             "aarki_placement_id"             },
        { ValidAppIDs.AarkiPostbackSecurityID,      "aarki_postback_security_id"     },
        { ValidAppIDs.AdMobID,                      "admob_id"                       },
        { ValidAppIDs.AdMobMediationID,             "admob_mediation_id"             },
        { ValidAppIDs.AppleID,                      "apple_id"                       },
        { ValidAppIDs.ChartboostID,                 "chartboost_id"                  },
        { ValidAppIDs.ChartboostSignature,          "chartboost_signature"           },
        { ValidAppIDs.FlurryID,                     "flurry_id"                      },
        { ValidAppIDs.InternalCrossPromotionID,     "internal_cross_promotion_id"    },
        { ValidAppIDs.JumptapAdSpotAlias,           "jumptap_ad_spot_alias"          },
        { ValidAppIDs.JumptapAlias,                 "jumptap_alias"                  },
        { ValidAppIDs.JumptapSiteAlias,             "jumptap_site_alias"             },
        { ValidAppIDs.MarketplaceSKU,               "marketplace_sku"                },
        { ValidAppIDs.MarketplaceURL,               "marketplace_url"                },
        { ValidAppIDs.MillennialMediaBannerID,      "millennial_media_banner_id"     },
        { ValidAppIDs.PackageBundleID,              "package_bundle_id"              },
        { ValidAppIDs.PlayhavenID,                  "playhaven_id"                   },
        { ValidAppIDs.PlayhavenInterstitial,        "playhaven_interstitial"         },
        { ValidAppIDs.PlayhavenSecret,              "playhaven_secret"               },
        { ValidAppIDs.TapjoyID,                     "tapjoy_id"                      },
        { ValidAppIDs.TapjoyPayPerActionID,         "tapjoy_pay_per_action_id"       },
        { ValidAppIDs.TapjoySecretKey,              "tapjoy_secret_key"              },
        { ValidAppIDs.W3iID,                        "w3i_id"                         },
        { ValidAppIDs.W3iLegacyID,                  "w3i_legacy_id"                  },
        { ValidAppIDs.AndroidKeyName,               "android_key_name"               },
        { ValidAppIDs.AndroidKeyPassword,           "android_key_password"           },
        { ValidAppIDs.AndroidKeystorePassword,      "android_keystore_password"      },
        { ValidAppIDs.AmazonAppID,                  "amazon_app_id"                  },
        { ValidAppIDs.AmazonAppKey,                 "amazon_app_key"                 },
        { ValidAppIDs.FacebookID,                   "facebook_id"                    },
        { ValidAppIDs.FacebookURLSuffix,            "facebook_url_suffix"            },
        { ValidAppIDs.KontagentQAKey,               "kontagent_qa_key"               },
        { ValidAppIDs.KontagentProductionKey,       "kontagent_production_key"       },
        { ValidAppIDs.AndroidPublicKey,             "android_public_key"             },
        { ValidAppIDs.CrittercismID,                "crittercism_id"                 },
        { ValidAppIDs.FacebookSecretKey,            "facebook_secret_key"            },
        { ValidAppIDs.FacebookCallbackUrl,          "facebook_callback_url"          },
        { ValidAppIDs.TwitterConsumerKey,           "twitter_consumer_key"           },
        { ValidAppIDs.TwitterConsumerSecret,        "twitter_consumer_secret"        },
        { ValidAppIDs.TwitterCallbackUrl,           "twitter_callback_url"           },
        { ValidAppIDs.FlurryVideoPlacementIDs,      "flurry_video_placement_ids"     },
        { ValidAppIDs.FlurryVideoMediationPlacement,"flurry_video_mediation_placement"},
        { ValidAppIDs.PushWooshAppID,               "pushwoosh_app_id"               },
        { ValidAppIDs.PushWooshProjectID,           "pushwoosh_project_id"           },
        { ValidAppIDs.MillennialMediaTrackingID,    "millennial_media_tracking_id"   },
        { ValidAppIDs.InMobiBannerID,               "inmobi_banner_id"               },
        { ValidAppIDs.InMobiInterstitialID,         "inmobi_interstitial_id"         },
        { ValidAppIDs.MoPubBannerID,                "mopub_banner_id"                },
        { ValidAppIDs.MoPubInterstitialID,          "mopub_interstitial_id"          },
        { ValidAppIDs.MillennialMediaInterstitialID,"millennial_media_interstitial_id"       },
        { ValidAppIDs.LeanPlumID,                   "leanplum_id"                    },
        { ValidAppIDs.LeanPlumDevelopmentKey,       "leanplum_development_key"       },
        { ValidAppIDs.LeanPlumProductionKey,        "leanplum_production_key"       },
        { ValidAppIDs.AppsFlyerDevelopmentKey,      "apps_flyer_development_key"     },
        { ValidAppIDs.FyberAppID,                   "fyber_app_id"                   },
        { ValidAppIDs.FyberSecurityKey,             "fyber_security_key"             },
        { ValidAppIDs.AppLovinSDKKey,               "applovin_sdk_key"               },
        { ValidAppIDs.VungleAppID,                  "vungle_app_id"                  },
        { ValidAppIDs.HyprMXDistributorID,          "hyprmx_distributor_id"          },
        { ValidAppIDs.HyprMXPropertyID,             "hyprmx_property_id"             },
        { ValidAppIDs.AdColonyAppID,                "adcolony_app_id"                },
        { ValidAppIDs.AdColonyV4VZoneID,            "adcolony_v4v_zone_id"           },
    };

    /// <summary>
    /// Names kept outside the enum map, so no ValidAppIDs value resolves to them.
    /// </summary>
    public static readonly List<string> DEPRECATED_APP_ID_NAMES = new List<string>()
    {
        "mopub_id",
        "inmobi_id"
    };

    /// <summary>
    /// Lazy singleton: the first read loads and sorts the asset, and the result is null if no asset
    /// named ASSET_FILE_NAME can be loaded.
    /// </summary>
    public static AppIDs Instance
    {
        get
        {
            // Unity's overloaded == also counts a destroyed asset as null, which triggers a
            // reload.
            if (s_instance == null)
            {
                s_instance = load_asset();
            }

            return s_instance;
        }
    }

    /// <summary>
    /// One entry per platform; only the entry whose name matches m_platform_name is ever read.
    /// </summary>
    [SerializeField] private List<GDataKeyValuePair> m_platforms_to_app_ids = new List<GDataKeyValuePair>();
    /// <summary>
    /// Exposed only through SpreadsheetName; no lookup in this class reads it.
    /// </summary>
    [SerializeField] private string m_spreadsheet_name = string.Empty;
    /// <summary>
    /// Selects the active platform entry for every lookup; if it matches no entry, every getter
    /// returns null and has_string_id returns false.
    /// </summary>
    [SerializeField] private string m_platform_name = string.Empty;

    public string SpreadsheetName
    {
        get { return m_spreadsheet_name; }
    }

    public string PlatformName
    {
        get { return m_platform_name; }
    }

    /// <summary>
    /// Two-step lookup: first the platform collection by PlatformName, then the AppID by enum; a
    /// miss at either step gives null.
    /// </summary>
    private AppID get_app_id_by_enum(ValidAppIDs id)
    {
        PlatformAppIDCollection platform_app_ids = get_platform_collection(PlatformName);

        if (platform_app_ids == null)
        {
            return null;
        }

        AppID app_id = platform_app_ids.find_id_by_enum(id);

        return app_id;
    }

    /// <summary>
    /// Returns the record's StringID, or null when either the platform or the name is missing, so a
    /// caller cannot tell those two cases apart.
    /// </summary>
    public static string get_string_id(ValidAppIDs id)
    {
        AppID app_id = Instance.get_app_id_by_enum(id);

        if (app_id == null)
        {
            return null;
        }

        return app_id.StringID;
    }

    /// <summary>
    /// True when a record exists for the enum on the active platform; it does not check whether
    /// that record's value is empty.
    /// </summary>
    public static bool has_string_id(ValidAppIDs id)
    {
        AppID app_id = Instance.get_app_id_by_enum(id);

        return (app_id != null);
    }

    /// <summary>
    /// Same lookup as get_string_id, but returns the record's StringListID, for IDs that hold
    /// several values such as MarketplaceSKU.
    /// </summary>
    public static List<string> get_string_id_list(ValidAppIDs id)
    {
        AppID app_id = Instance.get_app_id_by_enum(id);

        if (app_id == null)
        {
            return null;
        }

        return app_id.StringListID;
    }

    /// <summary>
    /// Linear search over the platform entries that returns the first match ignoring case, or null.
    /// </summary>
    private PlatformAppIDCollection get_platform_collection(string platform_name)
    {
        GDataKeyValuePair pair = m_platforms_to_app_ids.Find(x => x.m_platform_name.Equals(platform_name, StringComparison.OrdinalIgnoreCase));

        if (pair != null)
        {
            return pair.m_app_ids;
        }

        return null;
    }

    /// <summary>
    /// Loads the asset once and sorts every platform collection; because of the outer null check, a
    /// second call returns the cached object without sorting again.
    /// </summary>
    private static AppIDs load_asset()
    {
        if (s_instance == null)
        {
            s_instance = Resources.Load(ASSET_FILE_NAME) as AppIDs;

            // When the load fails nothing is sorted and null is returned, leaving s_instance null
            // so the next access tries again.
            if (s_instance == null)
            {
                return null;
            }

            foreach (GDataKeyValuePair pair in s_instance.m_platforms_to_app_ids)
            {
                pair.m_app_ids.sort_collection_by_name();
            }
        }

        return s_instance;
    }

    #region App ID Getters
    /// <summary>
    /// Each getter below runs the full lookup through get_string_id on every read; no value is
    /// cached, and a missing ID gives null.
    /// </summary>
    public static string AarkiClientSecurityID
    {
        get { return get_string_id(ValidAppIDs.AarkiClientSecurityID); }
    }

    public static string AarkiPlacementID
    {
        get { return get_string_id(ValidAppIDs.AarkiPlacementID); }
    }

    public static string AarkiPostbackSecurityID
    {
        get { return get_string_id(ValidAppIDs.AarkiPostbackSecurityID); }
    }

    public static string AdMobID
    {
        get { return get_string_id(ValidAppIDs.AdMobID); }
    }

    public static string AdMobMediationID
    {
        get { return get_string_id(ValidAppIDs.AdMobMediationID); }
    }

    public static string AmazonAppID
    {
        get { return get_string_id(ValidAppIDs.AmazonAppID); }
    }

    public static string AndroidKeyName
    {
        get { return get_string_id(ValidAppIDs.AndroidKeyName); }
    }

    public static string AndroidKeyPassword
    {
        get { return get_string_id(ValidAppIDs.AndroidKeyPassword); }
    }

    public static string AndroidKeystorePassword
    {
        get { return get_string_id(ValidAppIDs.AndroidKeystorePassword); }
    }

    public static string AndroidPublicKey
    {
        get { return get_string_id(ValidAppIDs.AndroidPublicKey); }
    }

    public static string AppleID
    {
        get { return get_string_id(ValidAppIDs.AppleID); }
    }

    public static string ChartboostID
    {
        get { return get_string_id(ValidAppIDs.ChartboostID); }
    }

    public static string ChartboostSignature
    {
        get { return get_string_id(ValidAppIDs.ChartboostSignature); }
    }

    public static string CrittercismID
    {
        get { return get_string_id(ValidAppIDs.CrittercismID); }
    }

    public static string FacebookCallbackUrl
    {
        get { return get_string_id(ValidAppIDs.FacebookCallbackUrl); }
    }

    public static string FacebookID
    {
        get { return get_string_id(ValidAppIDs.FacebookID); }
    }

    public static string FacebookSecretKey
    {
        get { return get_string_id(ValidAppIDs.FacebookSecretKey); }
    }

    public static string FacebookURLSuffix
    {
        get { return get_string_id(ValidAppIDs.FacebookURLSuffix); }
    }

    public static string FlurryID
    {
        get { return get_string_id(ValidAppIDs.FlurryID); }
    }

    /// <summary>
    /// List-valued: read through get_string_id_list, so it returns the whole StringListID rather
    /// than a single string.
    /// </summary>
    public static List<string> FlurryVideoPlacementIDs
    {
        get { return get_string_id_list(ValidAppIDs.FlurryVideoPlacementIDs); }
    }

    public static string FlurryVideoMediationPlacement
    {
        get { return get_string_id(ValidAppIDs.FlurryVideoMediationPlacement); }
    }

    public static string InMobiBannerID
    {
        get { return get_string_id(ValidAppIDs.InMobiBannerID); }
    }

    public static string InMobiInterstitialID
    {
        get { return get_string_id(ValidAppIDs.InMobiInterstitialID); }
    }

    public static string InternalCrossPromotionID
    {
        get { return get_string_id(ValidAppIDs.InternalCrossPromotionID); }
    }

    public static string JumptapAdSpotAlias
    {
        get { return get_string_id(ValidAppIDs.JumptapAdSpotAlias); }
    }

    public static string JumptapAlias
    {
        get { return get_string_id(ValidAppIDs.JumptapAlias); }
    }

    public static string JumptapSiteAlias
    {
        get { return get_string_id(ValidAppIDs.JumptapSiteAlias); }
    }

    public static string KontagentProductionKey
    {
        get { return get_string_id(ValidAppIDs.KontagentProductionKey); }
    }

    public static string KontagentQAKey
    {
        get { return get_string_id(ValidAppIDs.KontagentQAKey); }
    }

    /// <summary>
    /// Unlike its neighbours this is an instance property, so it is read as
    /// AppIDs.Instance.MarketplaceSKU; it returns the list form of the ID.
    /// </summary>
    public List<string> MarketplaceSKU
    {
        get { return get_string_id_list(ValidAppIDs.MarketplaceSKU); }
    }

    public static string MarketplaceURL
    {
        get { return get_string_id(ValidAppIDs.MarketplaceURL); }
    }

    public static string MillennialMediaBannerID
    {
        get { return get_string_id(ValidAppIDs.MillennialMediaBannerID); }
    }

    public static string MillennialMediaInterstitialID
    {
        get { return get_string_id(ValidAppIDs.MillennialMediaInterstitialID); }
    }

    public static string MillennialMediaTrackingID
    {
        get { return get_string_id(ValidAppIDs.MillennialMediaTrackingID); }
    }

    public static string MoPubBannerID
    {
        get { return get_string_id(ValidAppIDs.MoPubBannerID); }
    }

    public static string MoPubInterstitialID
    {
        get { return get_string_id(ValidAppIDs.MoPubInterstitialID); }
    }

    public static string PackageBundleID
    {
        get { return get_string_id(ValidAppIDs.PackageBundleID); }
    }

    public static string PlayhavenID
    {
        get { return get_string_id(ValidAppIDs.PlayhavenID); }
    }

    public static string PlayhavenInterstitial
    {
        get { return get_string_id(ValidAppIDs.PlayhavenInterstitial); }
    }

    public static string PlayhavenSecret
    {
        get { return get_string_id(ValidAppIDs.PlayhavenSecret); }
    }

    public static string PushWooshAppID
    {
        get { return get_string_id(ValidAppIDs.PushWooshAppID); }
    }

    public static string PushWooshProjectID
    {
        get { return get_string_id(ValidAppIDs.PushWooshProjectID); }
    }

    public static string TapjoyID
    {
        get { return get_string_id(ValidAppIDs.TapjoyID); }
    }

    public static string TapjoyPayPerActionID
    {
        get { return get_string_id(ValidAppIDs.TapjoyPayPerActionID); }
    }

    public static string TapjoySecretKey
    {
        get { return get_string_id(ValidAppIDs.TapjoySecretKey); }
    }

    public static string TwitterCallbackUrl
    {
        get { return get_string_id(ValidAppIDs.TwitterCallbackUrl); }
    }

    public static string TwitterConsumerKey
    {
        get { return get_string_id(ValidAppIDs.TwitterConsumerKey); }
    }

    public static string TwitterConsumerSecret
    {
        get { return get_string_id(ValidAppIDs.TwitterConsumerSecret); }
    }

    public static string W3iID
    {
        get { return get_string_id(ValidAppIDs.W3iID); }
    }

    public static string W3iLegacyID
    {
        get { return get_string_id(ValidAppIDs.W3iLegacyID); }
    }

    public static string LeanPlumID
    {
        get { return get_string_id(ValidAppIDs.LeanPlumID); }
    }

    public static string LeanPlumDevelopmentKey
    {
        get { return get_string_id(ValidAppIDs.LeanPlumDevelopmentKey); }
    }

    public static string LeanPlumProductionKey
    {
        get { return get_string_id(ValidAppIDs.LeanPlumProductionKey); }
    }

    /// <summary>
    /// AppsFlyer.initialize reads this as the key it passes to the Android plugin.
    /// </summary>
    public static string AppsFlyerDevelopmentKey
    {
        get { return get_string_id(ValidAppIDs.AppsFlyerDevelopmentKey); }
    }

    public static string FyberAppID
    {
        get { return get_string_id(ValidAppIDs.FyberAppID); }
    }

    public static string FyberSecurityKey
    {
        get { return get_string_id(ValidAppIDs.FyberSecurityKey); }
    }

    public static string AppLovinSDKKey
    {
        get { return get_string_id(ValidAppIDs.AppLovinSDKKey); }
    }

    public static string VungleAppID
    {
        get { return get_string_id(ValidAppIDs.VungleAppID); }
    }

    public static string HyprMXDistributorID
    {
        get { return get_string_id(ValidAppIDs.HyprMXDistributorID); }
    }

    public static string HyprMXPropertyID
    {
        get { return get_string_id(ValidAppIDs.HyprMXPropertyID); }
    }

    public static string AdColonyAppID
    {
        get { return get_string_id(ValidAppIDs.AdColonyAppID); }
    }

    public static string AdColonyV4VZoneID
    {
        get { return get_string_id(ValidAppIDs.AdColonyV4VZoneID); }
    }

    #endregion
}
