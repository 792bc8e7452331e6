/*
 * ScriptableObject asset holding the banner cycle interval and the list of ad SDK wrappers. It is
 * loaded from Resources by name on first access and exposed through static read-only properties.
 */
using UnityEngine;
using System.Collections.ObjectModel;
using System.Collections.Generic;

/// <summary>
/// Top Level Class for the AdSystem - holds all Banner Profiles
/// </summary>

public class AdSystemConfig : ScriptableObject
{
	/// <summary>
	/// Resources.Load takes a name relative to a Resources folder, without extension, which is why
	/// Instance loads by ASSET_FILE_NAME.
	/// </summary>
	public const string ASSET_FILE_PATH = "Assets/Resources/AdSystemConfig.asset";
    public const string ASSET_FILE_NAME = "AdSystemConfig";
	//------------------------------------------------------------------------------------------------------------
	#region Editor Parameters

	[SerializeField()]
	private int m_banner_cycle_frequency_in_seconds = 90;

    [SerializeField()]
    private List<AdWrapperBase> m_ad_sdks = new List<AdWrapperBase>();

    #endregion Editor Parameters
	//------------------------------------------------------------------------------------------------------------

    #region Public Interface

    /// <summary>
    /// This is the singleton instance, loaded from the resources on first access.
    /// </summary>
    public static AdSystemConfig Instance
    {
        get
        {
            if (AdSystemConfig.s_instance == null)
            {
                // If no such asset exists, as yields null and the load is tried again on the next
                // access, while the other properties throw.
                AdSystemConfig.s_instance = Resources.Load(ASSET_FILE_NAME) as AdSystemConfig;
            }

            return AdSystemConfig.s_instance;
        }
    }


    public static int BannerCycleRefreshFrequency
    {
        get
        {
            return Instance.m_banner_cycle_frequency_in_seconds;
        }
    }


    public static ReadOnlyCollection<AdWrapperBase> AdSDKs
    {
        get
        {
            // Wraps the live list without copying it: callers cannot add or remove entries, but
            // they do see later changes to it.
            return new ReadOnlyCollection<AdWrapperBase>(Instance.m_ad_sdks);
        }
    }

    #endregion Public Interface

    #region Private Interface

    private static AdSystemConfig s_instance = null;

    #endregion Private Interface
}
