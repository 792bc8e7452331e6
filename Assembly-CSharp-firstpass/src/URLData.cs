/*
 * Holds a per-platform table of store links and package identifiers in an asset loaded from
 * Resources, keyed by platform name and then by app type. Static properties send each known app,
 * plus terms of service and privacy policy, through get_url_by_app_type on the instance, which is
 * loaded on first use. Lookups compare each stored platform id with PlatformName, ignoring case. A
 * platform with no entry yields null, while a platform that lacks the requested app yields an
 * empty string, so callers can tell the two cases apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holder for urls and packages by app.
/// </summary>
public class URLData : ScriptableObject {
	#region Constants
	/// <summary>
	/// The editor-side path of the asset; at runtime only the bare name below is used, and
	/// Resources.Load resolves it inside a Resources folder.
	/// </summary>
	public static readonly string ASSET_FILE_PATH = "Assets/Resources/URLData.asset";
	public static readonly string ASSET_FILE_NAME = "URLData";
	#endregion

	#region Serializable
	/// <summary>
	/// App data.
	/// </summary>
	[Serializable]
	internal class AppData {
		/// <summary>
		/// Entries are filled only by serialization; the class exposes getters alone.
		/// </summary>
		[SerializeField]
		private AppType m_app_type = default(AppType);

		[SerializeField]
		private string m_url = string.Empty;

		[SerializeField]
		private string m_package = string.Empty;

		public AppType AppType { get { return m_app_type; } }

		public string URL { get { return m_url; } }

		public string Package { get { return m_package; } }
	}

	/// <summary>
	/// Platform app data.
	/// </summary>
	[Serializable]
	internal class PlatformAppData {
		/// <summary>
		/// Compared with PlatformName, ignoring case, to choose which row a lookup reads.
		/// </summary>
		[SerializeField]
		private string m_platform_id = string.Empty;

		[SerializeField]
		private AppData[] m_app_data = null;

		public string Platform { get { return m_platform_id; } }

		public AppData[] AppData { get { return m_app_data; } }
	}
	#endregion

	#region Variables.
	private static URLData s_instance = null;

	[SerializeField]
	private string m_spreadsheet_name = "Uninitialized";	// Should store spreadsheet name since we can have multiple spreadsheets per Google account.

	[SerializeField]
	private List<PlatformAppData> m_app_data = new List<PlatformAppData>();
	
	/// <summary>
	/// Hidden in the inspector and set only through serialization; it decides which platform row
	/// every lookup reads.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	private string m_platform_name = string.Empty;
	#endregion

	#region Public Functions
	public string PlatformName { get { return m_platform_name; } }

	/// <summary>
	/// If the asset is missing this stays null and the next access tries again; the static URL
	/// properties dereference it without a check, so they need the asset to exist.
	/// </summary>
	public static URLData Instance {
		get {
			if (s_instance == null) {
				s_instance = load_asset();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Each property passes one AppType member to get_url_by_app_type, so a new app needs a member,
	/// a row in the asset and a property like these.
	/// </summary>
	public static string DogRacerURL { get { return Instance.get_url_by_app_type(AppType.DogRacer); } }

	public static string HorseFrenzyURL { get { return Instance.get_url_by_app_type(AppType.HorseFrenzy); } }

	public static string CoinDozerMarketplaceURL { get { return Instance.get_url_by_app_type(AppType.CoinDozer); } }

	public static string CoinDozerProURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerPro); } }

	public static string CoinDozerHalloweenURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerHalloween); } }

	public static string CoinDozerHalloweenProURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerHalloweenPro); } }

	public static string CoinDozerSeasonsURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerSeasons); } }

	public static string CoinDozerSeasonsProURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerSeasonsPro); } }

	public static string CoinDozerWorldTourURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerWorldTour); } }

	public static string CoinDozerWorldTourProURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerWorldTourPro); } }

	public static string CookieDozerURL { get { return Instance.get_url_by_app_type(AppType.CookieDozer); } }

	public static string CookieDozerProURL { get { return Instance.get_url_by_app_type(AppType.CookieDozerPro); } }

	public static string CookieDozerThanksgiving { get { return Instance.get_url_by_app_type(AppType.CookieDozerThanksgiving); } }

	public static string FrogTossURL { get { return Instance.get_url_by_app_type(AppType.FrogToss); } }

	public static string PaplinkoURL { get { return Instance.get_url_by_app_type(AppType.Paplinko); } }

	public static string PrizeClawURL { get { return Instance.get_url_by_app_type(AppType.PrizeClaw); } }

	public static string PrizeClawSeasonsURL { get { return Instance.get_url_by_app_type(AppType.PrizeClawSeasons); } }

	public static string SongzURL { get { return Instance.get_url_by_app_type(AppType.Songz); } }

	public static string MoviezURL { get { return Instance.get_url_by_app_type(AppType.Moviez); } }

	public static string SlotzURL { get { return Instance.get_url_by_app_type(AppType.Slotz); } }

	public static string TermsOfServiceURL { get { return Instance.get_url_by_app_type(AppType.TermsOfService); } }

	public static string PrivacyPolicyURL { get { return Instance.get_url_by_app_type(AppType.PrivacyPolicy); } }
	#endregion

	#region Private Functions
	/// <summary>
	/// Loads the asset.
	/// </summary>
	/// <returns>The asset.</returns>
	private static URLData load_asset() {
		// When the asset is absent, returning null leaves s_instance null, so a later call tries
		// the load again.
		if (s_instance == null) {
			s_instance = Resources.Load(ASSET_FILE_NAME) as URLData;
			if (s_instance == null) {
				return null;
			}
		}
		return s_instance;
	}

	/// <summary>
	/// Gets the URL by app type.
	/// </summary>
	/// <returns>The URL by app type.</returns>
	/// <param name="id">Identifier.</param>
	public string get_url_by_app_type(AppType id) {
		// Takes the first row whose id matches the platform name ignoring case, e.g. "ios" matches
		// "iOS"; later rows with the same id are never read.
		PlatformAppData platformAppData = m_app_data.Find(x => x.Platform.Equals(PlatformName, StringComparison.OrdinalIgnoreCase));
		if (platformAppData == null) {
			// null means the table has no row for this platform.
			return null;
		}
		// The first entry with a matching type wins.
		foreach (AppData appData in platformAppData.AppData) {
			if (appData.AppType == id) {
				return appData.URL;
			}
		}
		// An empty string means the platform exists but lists no such app.
		return string.Empty;
	}

	/// <summary>
	/// Gets the package by app type.
	/// </summary>
	/// <returns>The package by app type.</returns>
	/// <param name="id">Identifier.</param>
	public string get_package_by_app_type(AppType id) {
		// Same search as get_url_by_app_type, but it returns the package field instead of the
		// link.
		PlatformAppData platformAppData = m_app_data.Find(x => x.Platform.Equals(PlatformName, StringComparison.OrdinalIgnoreCase));
		if (platformAppData == null) {
			return null;
		}
		foreach (AppData appData in platformAppData.AppData) {
			if (appData.AppType == id) {
				return appData.Package;
			}
		}
		return string.Empty;
	}
	#endregion
}
