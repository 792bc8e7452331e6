using UnityEngine;

// identifiers of the app ids and keys used by the services
public enum ValidAppIDs
{
    AarkiClientSecurityID, // the security token for Aarki code. any URL intake without this fails
    AarkiPlacementID, 
    AarkiPostbackSecurityID, // the security token for Aarki postbacks. Any url without this val will get rejected
    AdMobID, // unique account ID
    AdMobMediationID, // used to query for interstitials
    AppleID,
	ChartboostID,
	ChartboostSignature, // app signature is used for cross promotion only
    FlurryID, // unique flurry ad account ID
    InternalCrossPromotionID, // unique ID for cross promotion
    JumptapAdSpotAlias, // ad spot alias needed by jumptap
    JumptapAlias,
    JumptapSiteAlias, // unique site alias needed by jumptap
    MarketplaceSKU, // the Amazon storefront ID
    MarketplaceURL, // the url to purchase from amazon store
    MillennialMediaBannerID, // unique banner ID for millenial
    PackageBundleID,
    PlayhavenID,
    PlayhavenInterstitial,
    PlayhavenSecret,
    TapjoyID,
    TapjoyPayPerActionID, // unique ID needed for pay per action
    TapjoySecretKey, // Secret Token for Tapjoy 1.5, from web console
    W3iID,
    W3iLegacyID,
    AndroidKeyName, // Android key store name
    AndroidKeyPassword, // Android key password
    AndroidKeystorePassword, // android key store password
	AmazonAppID,
	AmazonAppKey,
	FacebookID,
	FacebookURLSuffix, // used on android only if the app ID is not defined in the manifest file
	KontagentQAKey, // Kontagent QA key
	KontagentProductionKey, // Kontagent Production key
	AndroidPublicKey, // In-app-purchase public key for android
	CrittercismID, // bug reporting app ID
	FacebookSecretKey, // needed for Facebook on Amazon
	FacebookCallbackUrl, // needed for Facebook on Amazon
	TwitterConsumerKey,
	TwitterConsumerSecret,
	TwitterCallbackUrl,
	FlurryVideoPlacementIDs,
	FlurryVideoMediationPlacement,
	PushWooshAppID,
	PushWooshProjectID,
	MillennialMediaTrackingID,
	InMobiBannerID,
	InMobiInterstitialID,
	MoPubBannerID,
	MoPubInterstitialID,
	MillennialMediaInterstitialID,
	LeanPlumID,
	LeanPlumDevelopmentKey,
	LeanPlumProductionKey,
	AppsFlyerDevelopmentKey,
	FyberAppID,
	FyberSecurityKey,
	AppLovinSDKKey,
	VungleAppID,
	HyprMXDistributorID,
	HyprMXPropertyID,
	AdColonyAppID,
	AdColonyV4VZoneID,
	InvalidAppID,
}
