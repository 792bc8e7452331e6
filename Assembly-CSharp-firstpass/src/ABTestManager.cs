/*
 * Defines named variables whose values the Leanplum SDK can override remotely, plus a static
 * wrapper over that SDK. Each ABVariables field goes through ABTestManager.Create and the
 * ABVariable<T> constructor to Var<T>.Define, which registers the name and its default. The first
 * use of the private Instance creates the singleton and subscribes initialize to the advertiser-id
 * event. When the id arrives, initialize configures the SDK and calls Leanplum.Start. Its Started
 * and VariablesChangedAndNoDownloadsPending callbacks then raise the OnInitialized and
 * OnDownloadsFinished events. The tracking methods pass their arguments straight to the SDK.
 */
using System;
using System.Collections.Generic;
using LeanplumSDK;
using UnityEngine;

/// <summary>
/// A/B test variables. Access like so: ABVariables.THE_VARIABLE_I_WANT.Value
/// </summary>
public class ABVariables
{
    #region Monetization

    /// <summary>
    /// Each field registers its variable when the static fields of ABVariables are initialized. The
    /// string is the key the server matches, and the second argument is what Value returns until
    /// the SDK holds another value. The default also fixes the generic type: 50 gives int and 0.25f
    /// gives float.
    /// </summary>
    public static readonly ABVariable<int> STARTING_COINS_CHINA = ABTestManager.Create<int>("Starting_Coins_China", 50);
    public static readonly ABVariable<int> STARTING_COINS_JAPAN = ABTestManager.Create<int>("Starting_Coins_Japan", 75);
    public static readonly ABVariable<int> STARTING_COINS_EUROPE = ABTestManager.Create<int>("Starting_Coins_Europe", 75);
    public static readonly ABVariable<float> GOLD_COIN_MASS = ABTestManager.Create<float>("Gold_Coin_Mass", 0.25f);
    public static readonly ABVariable<float> GOLD_COIN_DRAG = ABTestManager.Create<float>("Gold_Coin_Drag", 1f);
    public static readonly ABVariable<float> GOLD_COIN_ANGULAR_DRAG = ABTestManager.Create<float>("Gold_Coin_Angular_Drag", 0.05f);
    public static readonly ABVariable<int> USE_MASS_CHANGER_TRIGGERS = ABTestManager.Create<int>("Use_Mass_Changer_Triggers", 0);
    public static readonly ABVariable<float> FIXED_DELTA_TIME = ABTestManager.Create<float>("Fixed_Delta_Time", 0.024f);
    public static readonly ABVariable<int> REDUCE_NEW_COIN_FRICTION = ABTestManager.Create<int>("Reduce_New_Coin_Friction", 0);
    public static readonly ABVariable<int> START_WITH_WALLS_UP = ABTestManager.Create<int>("Start_With_Walls_Up", 0);
    public static readonly ABVariable<float> COIN_LIMIT_DURATION = ABTestManager.Create<float>("Coin_limit_Duration", 3.8f);
    public static readonly ABVariable<int> OVERRIDE_9X16_ZOOM = ABTestManager.Create<int>("Override_9x16_Zoom", 0);
    public static readonly ABVariable<int> GIANT_COIN_DRAGON_FREQUENCY = ABTestManager.Create<int>("Giant_Coin_Dragon_Frequency", 4);
    public static readonly ABVariable<int> GC_DRAGON_EASY_TO_COLLECT = ABTestManager.Create<int>("GC_Dragon_Easy_To_Collect", 0);
    public static readonly ABVariable<int> SHORT_SESSION_EARLY_TIME = ABTestManager.Create<int>("Short_Session_Early_Time", 120);
    public static readonly ABVariable<int> SHORT_SESSION_LATER_TIME = ABTestManager.Create<int>("Short_Session_Later_Time", 160);
    public static readonly ABVariable<int> SHORT_SESSION_EARLY_COINS = ABTestManager.Create<int>("Short_Session_Early_Coins", 15);
    public static readonly ABVariable<int> SHORT_SESSION_LATER_COINS = ABTestManager.Create<int>("Short_Session_Later_Coins", 5);

    #endregion Monetization

    #region AdSystem

    /// <summary>
    /// AdSystem.show_interstitial reads INTERSTITIAL_COOLDOWN and the two MINUTES_UNTIL_INTERSTIALS
    /// values, and only for the "default" placement. It compares the cooldown with a Time.time
    /// difference in seconds, and the other two with TotalMinutes since install or update.
    /// </summary>
    public static readonly ABVariable<int> OVERRIDE_Dont_Disable_UI = ABTestManager.Create<int>("Override_Dont_Disable_UI", 0);
    public static readonly ABVariable<int> OVERRIDE_Can_TJ_While_Busy = ABTestManager.Create<int>("Override_Can_TJ_While_Busy", 0);
    public static readonly ABVariable<int> DONT_NEXT_INT_WHILE_DROPPING = ABTestManager.Create<int>("Dont_Next_Int_While_Dropping", 0);
    public static readonly ABVariable<int> INTERSTITIAL_COOLDOWN = ABTestManager.Create<int>("Interstitial_Cooldown", 90); // in seconds
    public static readonly ABVariable<int> MINUTES_UNTIL_INTERSTIALS_NEW = ABTestManager.Create<int>("Minutes_Until_Interstitials_New", 624);         // N minutes after install
    public static readonly ABVariable<int> MINUTES_UNTIL_INTERSTIALS_UP = ABTestManager.Create<int>("Minutes_Until_Interstitials_Up", 60);           // N minutes after update of game
    public static readonly ABVariable<int> HOURS_UNTIL_MORE_GAMES = ABTestManager.Create<int>("Hours_Until_More_Games", 192);                       // N Hours after update
    #endregion AdSystem
}

/// <summary>
/// Provides a connection to our A/B test provider's Variable class.
/// </summary>
public class ABTestManager
{
    #region Public Interface

    /// <summary>
    /// A handler added after Leanplum has started is called once, during the add, and is never
    /// stored. Removing it later therefore does nothing, and later Started callbacks do not call it
    /// again.
    /// </summary>
    public static event Action OnInitialized
    {
        add
        {
            // Instance comes first: making it starts the A/B test, which may finish at once when
            // the advertiser id is already known, and then this handler is called straight away.
            if (Instance != null && ABTestManager.Initialized)
            {
                value();
            }
            else
            {
                // The Started callback attached in initialize invokes the stored handlers whatever
                // its success flag is, and they stay subscribed after that.
                Instance.m_on_initialized += value;
            }
        }
        remove
        {
            Instance.m_on_initialized -= value;
        }
    }

    /// <summary>
    /// Works like OnInitialized, but it checks the flag that on_downloads_finished sets instead of
    /// asking the SDK.
    /// </summary>
    public static event Action OnDownloadsFinished
    {
        add
        {
            if (Instance != null && s_downloads_finshed)
            {
                value();
            }
            else
            {
                Instance.m_downloads_finished += value;
            }
        }
        remove
        {
            Instance.m_downloads_finished -= value;
        }
    }

    #region Class based variable

    public static ABVariable<T> Create<T>(string name, T default_value)
    {
        return new ABVariable<T>(name, default_value);
    }

    #endregion Class based variable

    #region Asset Bundle variables

    public static ABVariable<T> CreateAssetBundle<T>(string name, string ios_bundle_name, string android_bundle_name, string standalone_bundle_name)
    {
        return new ABVariable<T>(name, ios_bundle_name, android_bundle_name, standalone_bundle_name);
    }

    /// <summary>
    /// Builds the three platform names by adding suffixes: "coins" becomes "coins_ios",
    /// "coins_android" and "coins_standalone".
    /// </summary>
    public static ABVariable<T> CreateAssetBundle<T>(string name, string default_bundle_name)
    {
        return new ABVariable<T>(name, default_bundle_name + "_ios", default_bundle_name + "_android", default_bundle_name + "_standalone");
    }
    #endregion Asset Bundle variables

    #endregion Public Interface

    #region Private Interface
    private System.Action m_on_initialized;
    /// <summary>
    /// Only on_downloads_finished sets this, and nothing here clears it. It decides whether a new
    /// OnDownloadsFinished subscriber is called at once or stored.
    /// </summary>
    private static bool s_downloads_finshed = false;
    private System.Action m_downloads_finished;

    private ABVariables m_dummy_variables = new ABVariables(); // needed to ensure the lazy initialization has taken place

    #region Private lazy initialization
    private static ABTestManager s_instance = null;

    private ABTestManager()
    {
    }

    /// <summary>
    /// Always returns a non-null instance, so the null tests in the event accessors never take the
    /// false branch. The first access also subscribes initialize to the advertiser-id event, and
    /// that is the only path here that calls Leanplum.Start.
    /// </summary>
    private static ABTestManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ABTestManager();
                DeviceUtilities.OnAdvertiserIDObtained += ABTestManager.initialize;
            }

            return s_instance;
        }
    }
    #endregion Private lazy initialization

    public static bool Initialized
    {
        get
        {
            return Leanplum.HasStarted;
        }
    }

    public static bool DownloadsFinished
    {
        get
        {
            return s_downloads_finshed;
        }
    }

    #region Init Call

    /// <summary>
    /// Runs when DeviceUtilities reports the advertiser id. It sets the version, the device id and
    /// the app id before Start: debug builds use the development key and other builds the
    /// production key. Both SDK callbacks are also attached before Start, so they are in place when
    /// Start runs.
    /// </summary>
    private static void initialize(string advertiser_id)
    {
        string ver_string = AppInfo.Instance.Version.ToString();
        LeanplumSDK.Leanplum.SetAppVersion(ver_string);
        LeanplumSDK.Leanplum.SetDeviceId(advertiser_id);
        if (UnityEngine.Debug.isDebugBuild)
        {
            LeanplumSDK.Leanplum.SetAppIdForDevelopmentMode(AppIDs.LeanPlumID, AppIDs.LeanPlumDevelopmentKey);
        }
        else
        {
            LeanplumSDK.Leanplum.SetAppIdForProductionMode(AppIDs.LeanPlumID, AppIDs.LeanPlumProductionKey);
        }

        string platform_name = string.Empty;
        // Android builds are split by store into "Amazon" or "GooglePlay". Every other platform
        // sends Platforms.platform.ToString().
        if( Platforms.platform == Platform.Android )
        {
            if( Platforms.IsAmazon )
                platform_name = "Amazon";
            else
                platform_name = "GooglePlay";
        }
        else
            platform_name = Platforms.platform.ToString();
        
        LeanplumSDK.Leanplum.VariablesChangedAndNoDownloadsPending += on_downloads_finished;

        Leanplum.Started += delegate(bool success)
        {
            if(Instance.m_on_initialized != null)
            {
                Instance.m_on_initialized();
            }
        };

        // Start receives Unity's device identifier as the user id, while SetDeviceId above
        // received the advertiser id, so the two ids come from different sources.
        string lp_uuid = SystemInfo.deviceUniqueIdentifier;

        Leanplum.Start( lp_uuid, new Dictionary<string, object>()
        {
            {
                "platform", platform_name
            }
        } );
    }

    /// <summary>
    /// The flag is set before the handlers run. A handler that subscribes to OnDownloadsFinished
    /// during this call is therefore invoked at once instead of waiting.
    /// </summary>
    private static void on_downloads_finished()
    {
        s_downloads_finshed = true;

        if(Instance.m_downloads_finished != null)
        {
            Instance.m_downloads_finished();
        }
    }
    #endregion Init Call

    #region Tracking

    #region Event Tracking

    /// <summary>
    /// These overloads and the state methods below hand their arguments to the matching Leanplum
    /// call unchanged and add no checks of their own.
    /// </summary>
    public static void track_event(string event_name)
    {
        LeanplumSDK.Leanplum.Track(event_name);
    }

    public static void track_event(string event_name, System.Collections.Generic.Dictionary<string,object> parameters)
    {
        LeanplumSDK.Leanplum.Track(event_name, parameters);
    }

    public static void track_event(string event_name, string info)
    {
        LeanplumSDK.Leanplum.Track(event_name, info);
    }

    public static void track_event(string event_name, double value)
    {
        LeanplumSDK.Leanplum.Track(event_name, value);
    }

    public static void track_event(string event_name, double value, System.Collections.Generic.Dictionary<string, object> parameters)
    {
        LeanplumSDK.Leanplum.Track(event_name, value, parameters);
    }

    public static void track_event(string event_name, double value, string info)
    {
        LeanplumSDK.Leanplum.Track(event_name, value, info);
    }

    public static void track_event(string event_name, double value, string info, System.Collections.Generic.Dictionary<string,object> parameters)
    {
        LeanplumSDK.Leanplum.Track(event_name, value, info, parameters);
    }

    #endregion Event Tracking

    #region State Tracking

    public static void advance_to_state(string state_name)
    {
        LeanplumSDK.Leanplum.AdvanceTo(state_name);
    }

    public static void advance_to_state(string state_name, System.Collections.Generic.Dictionary<string, object> parameters)
    {
        LeanplumSDK.Leanplum.AdvanceTo(state_name, parameters);
    }

    public static void advance_to_state(string state_name, string info)
    {
        LeanplumSDK.Leanplum.AdvanceTo(state_name, info);
    }

    public static void advance_to_state(string state_name, string info, System.Collections.Generic.Dictionary<string, object> parameters)
    {
        LeanplumSDK.Leanplum.AdvanceTo(state_name, info, parameters);
    }

    /// <summary>
    /// Paired with end_pause_state, which calls ResumeState.
    /// </summary>
    public static void begin_pause_state()
    {
        LeanplumSDK.Leanplum.PauseState();
    }

    public static void end_pause_state()
    {
        LeanplumSDK.Leanplum.ResumeState();
    }

    #endregion State Tracking

    #endregion Tracking

    #endregion Private Interface
}


/// <summary>
/// Holds the SDK variable created in its constructor; nothing here replaces it afterwards.
/// </summary>
public class ABVariable<T>
{
    public ABVariable(string name, T default_value)
    {
        // The define happens at construction, so it runs as the owning static field is
        // initialized, before any read of Value.
        m_internal_variable = LeanplumSDK.Var<T>.Define<T>(name, default_value);
    }

    public ABVariable(string name, string ios_bundle_name, string android_bundle_name, string standalone_bundle_name)
    {
        m_internal_variable = LeanplumSDK.Var<T>.DefineAssetBundle(name, true, ios_bundle_name, android_bundle_name, standalone_bundle_name );
    }

    public T Value
    {
        get
        {
            // Asks the SDK variable on every read instead of caching it, so callers see a new
            // value as soon as the SDK has one.
            return m_internal_variable.Value;
        }
    }

    private LeanplumSDK.Var<T> m_internal_variable;
}
