/*
 * Metrics and A/B (G23, L3), the library's utilities (L4) and infrastructure (L5), the start-up
 * that starts analytics (B4), and the mends B3, B8 (in L3), B11, B12.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using SdkStandIns;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

/// <summary>
/// Each test gets its own folder under the temp path, because xUnit builds a new instance per test.
/// Dispose deletes the folder and puts back the shared statics that tests change.
/// </summary>
public class LibraryTests : IDisposable {
  /// <summary>
  /// The GUID keeps runs apart, and the full path is the string that resource() inserts into
  /// Resources.Folders and Dispose removes.
  /// </summary>
  private readonly string m_dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "library-" + Guid.NewGuid().ToString("N"))).FullName;

  /// <summary>
  /// Reachability and the 480x800 screen are restored because L4_utilities, the network tests and
  /// the exit prompt test change them, and later tests read them.
  /// </summary>
  public void Dispose() {
    Resources.Folders.Remove(m_dir);
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    Screen.width = 480;
    Screen.height = 800;
    TestSupport.SetStatic(typeof(AppIDs), "s_instance", null);
    Directory.Delete(m_dir, true);
  }

  /// <summary>A fresh player (or the next run of the same one) on the level, or on none; the library's singletons are forgotten.</summary>
  private void fresh(string level = null, bool keep_prefs = false) {
    // Without keep_prefs the prefs store starts empty; with it, this run reads what the previous
    // run wrote, which is how restart() models a second launch.
    if (!keep_prefs) {
      PlayerPrefs.FilePath = null;
    }
    // Clearing the recorded calls lets last(), kt() and lp() see only calls made after this point.
    SdkCalls.Reset();
    // Each library singleton's s_instance is set to null by reflection, so nothing built in an
    // earlier test or run is reused.
    foreach (Type t in new[] { typeof(Metrics), typeof(SessionManager), typeof(NetworkStateManager), typeof(InputManager), typeof(CoroutineManager), typeof(ABTestManager), typeof(AppInfo), typeof(URLData), typeof(AdSystem) }) {
      TestSupport.SetStatic(t, "s_instance", null);
    }
    // The static flags and caches below are put back to their starting values by field name, and
    // each name must match its declared field exactly, spelling included.
    TestSupport.SetStatic(typeof(PopupMessage), "s_singleton", null);
    TestSupport.SetStatic(typeof(AdSystemCore), "<QuitOnInterstitial>k__BackingField", false);
    TestSupport.SetStatic(typeof(DeviceUtilities), "s_advertiser_id", null);
    TestSupport.SetStatic(typeof(ABTestManager), "s_downloads_finshed", false);
    TestSupport.SetStatic(typeof(AppsFlyer), "s_initialized", false);
    TestSupport.SetStatic(typeof(GameSelectionSceneBehavior), "s_services_started", false);
    // Files the library saves go under m_dir, so they vanish with the test's folder.
    Application.persistentDataPath = m_dir;
    // With a level, Levels.Start loads it; with none, the host is reset and run for a single frame
    // instead.
    if (level != null) {
      Levels.Start(level);
    } else {
      Host.Reset();
      Host.Frame();
    }
  }

  /// <summary>The selection screen, for a player who has played before (so it stays up); its start-up starts analytics.</summary>
  private void selection_screen(bool keep_prefs = false) {
    if (!keep_prefs) {
      PlayerPrefs.FilePath = null;
    }
    // The returning-player flag is written before fresh(), which is called with keep_prefs: true
    // so that the flag survives.
    PlayerPrefs.SetInt("China_not_a_fresh_install", 1);
    fresh("GameSelection", keep_prefs: true);
  }

  /// <summary>The next run of the same player, with Metrics started.</summary>
  private void restart(bool keep_prefs = true) {
    // The default keep_prefs is true, so a plain restart() is a second launch over the saved
    // prefs. Since no level is loaded, Metrics.initialize is called by hand and one frame follows.
    fresh(keep_prefs: keep_prefs);
    Metrics.initialize("ad-id", false);
    Host.Frame();
  }

  /// <summary>
  /// Returns the most recent recorded call of the method whose first argument equals first, or
  /// null. Equals compares boxed ints by value, so last("revenueTracking", 199) matches.
  /// </summary>
  private static SdkCall last(string method, object first) { return SdkCalls.All.LastOrDefault(c => c.Method == method && Equals(c.Args[0], first)); }
  /// <summary>
  /// Returns the string dictionary passed with the last customEvent of that name; its keys include
  /// st1, st2, v, l and data.
  /// </summary>
  private static Dictionary<string, string> kt(string name) { return (Dictionary<string, string>) last("customEvent", name).Args[1]; }
  /// <summary>
  /// Returns the last argument of the latest matching call as an object dictionary; it is used for
  /// Start, Track and AdvanceTo.
  /// </summary>
  private static Dictionary<string, object> lp(string method, string name) { return (Dictionary<string, object>) last(method, name).Args.Last(); }

  /// <summary>
  /// Tests pass active: false for components whose fields they wire before turning the object on,
  /// such as PopupMessage and ExitPrompt.
  /// </summary>
  private static T make<T>(string name, bool active = true) where T : Component {
    var go = new GameObject(name);
    go.SetActive(active);
    return go.AddComponent<T>();
  }
  /// <summary>
  /// Returns a tappable BoxCollider object at (x, 0, z). z defaults to 5, and the exit prompt test
  /// puts its blocker at 9 instead.
  /// </summary>
  private static GameObject button(string name, float x, float z = 5f) {
    GameObject go = make<BoxCollider>(name).gameObject;
    go.transform.position = new Vector3(x, 0f, z);
    return go;
  }

  /// <summary>
  /// Writes name.json into m_dir and puts the folder at the front of Resources.Folders.
  /// </summary>
  private void resource(string name, string text) {
    File.WriteAllText(Path.Combine(m_dir, name + ".json"), text);
    Resources.Folders.Insert(0, m_dir);
  }

  [Fact]
  public void G23_gameplay_events_reach_analytics_AB_values_apply_states_advance() {
    // The selection screen's start-up starts analytics, and its Start call is keyed by the device
    // identifier.
    selection_screen();
    Assert.Equal("GooglePlay", lp("Start", SystemInfo.deviceUniqueIdentifier)["platform"]);

    // GameState is created inactive and set as game_script before anything reads it.
    GameState.game_script = make<GameState>("GameState", false);
    GameState.player_coins = 40;
    var progression = make<Progression>("Progression");
    progression.current_xp_display = make<TextMesh>("XP");
    progression.current_level_display = make<TextMesh>("Level");
    progression.OBJ_LEVEL_BAR_PROGRESS = new GameObject("Bar").transform;
    // Starting from 0 XP, adding 55 reaches level 2. That sends Level_Up with l = 2 and the global
    // Machine data, which is GameSelection on this screen.
    Progression.current_xp = 0;
    Progression.Set_Progression();
    progression.Add_XP(55);
    Assert.Equal(new Dictionary<string, string> { { "st1", "Stats" }, { "st2", "Level" }, { "l", "2" }, { "data", "{\"Machine\":\"GameSelection\"}" } }, kt("Level_Up"));
    Assert.Equal(2, lp("Track", "Stats:Level:Level_Up")["Level"]);
    // XPGained is checked only after 61 simulated seconds; its v carries the 55 added above.
    Host.Run(61f);
    Assert.Equal("55", kt("XPGained")["v"]);
    // The metrics timer is pushed past a minute by hand before Track_Coin_Drop_Rate is called.
    GameState.game_script.m_metrics_timer = 61f;
    GameState.game_script.Track_Coin_Drop_Rate();
    Assert.Equal("Playstyle", kt("CoinDropRate")["st2"]);

    var offer = make<IAPOffer>("Offer");
    Levels.Set(offer, "m_name", "coins_1");
    // The offer has a name but no ID, so purchase returns null. PurchaseInitiated still names the
    // offer, and PurchaseFailed gives the reason.
    Assert.Null(offer.purchase());
    Assert.Equal("{\"offer\":\"coins_1\"}", kt("PurchaseInitiated")["data"]);
    Assert.Contains("No offer ID", kt("PurchaseFailed")["data"]);

    // Starting from 150, the update sets the short-session later time to 160.
    ABTestFunctions.m_short_session_later_time = 150f;
    var ab = make<ABTestFunctions>("ABTest");
    ab.Update_Short_Session_AB_Values();
    Assert.Equal(160f, ABTestFunctions.m_short_session_later_time);
    // Reflection reaches the private inner variable of DONT_NEXT_INT_WHILE_DROPPING; its
    // m_default_value is the value the test serves.
    object variable = typeof(ABVariable<int>).GetField("m_internal_variable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ABVariables.DONT_NEXT_INT_WHILE_DROPPING);
    FieldInfo served = variable.GetType().GetField("m_default_value", BindingFlags.Instance | BindingFlags.NonPublic);
    served.SetValue(variable, 2);   // the A/B test serves ON
    ab.Update_Dont_Get_Next_Interstiital_While_Dropping_Coins();
    // The served value and the AdSystemCore flag are both static, so each is set back straight
    // after use to keep it out of other tests.
    served.SetValue(variable, 0);
    Assert.True(AdSystemCore.m_dont_get_next_interstitial_while_dropping_coins);
    AdSystemCore.m_dont_get_next_interstitial_while_dropping_coins = false;
    // The balance given to the converter (40) appears as CoinBalance in the AdvanceTo data, next
    // to Level 2.
    MetricsJavascriptInformationConverter.set_coin_balance(GameState.player_coins);
    make<InGameUserInterfaceBehavior>("UI", false).Set_Position_To_Options_Menu();
    Assert.Equal(new Dictionary<string, object> { { "Level", 2 }, { "CoinBalance", 40 } }, lp("AdvanceTo", "GameSelection:Options"));
  }

  [Fact]
  public void L3_custom_revenue_aggregate_events_and_the_offline_count() {
    // The player is offline from the first launch, so the events below count toward the offline
    // queue.
    Application.internetReachability = NetworkReachability.NotReachable;
    restart(keep_prefs: false);
    bool ab_started = false;
    // The handler is added after Metrics has started and has already run when the assert is
    // reached, so a late subscriber is still called.
    ABTestManager.OnInitialized += () => ab_started = true;
    Assert.True(ab_started);
    Metrics.add_global_event_data("Machine", "China");
    Metrics.set_global_event_level(3);
    // The global Machine entry goes after the event's own data in the data JSON, and the global
    // level 3 becomes l.
    Metrics.track_event(new MetricEventData("Spin", "Gameplay", "Wheel", 7, new Dictionary<string, string> { { "Prize", "fan" } }));
    Assert.Equal(new Dictionary<string, string> { { "st1", "Gameplay" }, { "st2", "Wheel" }, { "v", "7" }, { "l", "3" }, { "data", "{\"Prize\":\"fan\",\"Machine\":\"China\"}" } }, kt("Spin"));
    Assert.Equal(new Dictionary<string, object> { { "Value", 7 }, { "Level", 3 }, { "Prize", "fan" }, { "Machine", "China" } }, lp("Track", "Gameplay:Wheel:Spin"));
    Metrics.track_event(new RevenueEventData(199, RevenueTransactionType.Direct));
    // A direct revenue event of 199 is sent as revenueTracking with tu = direct.
    Assert.Equal(new Dictionary<string, string> { { "tu", "direct" } }, last("revenueTracking", 199).Args[1]);
    string big = new string('x', 2000);   // additional data this long discards the event
    Metrics.track_event(new MetricEventData("Huge", "Gameplay", 7, new Dictionary<string, string> { { "Prize", big } }));
    Metrics.track_event(new RevenueEventData(299, RevenueTransactionType.Direct, new Dictionary<string, string> { { "Offer", big } }));
    // Neither the oversized custom event nor the oversized revenue event reaches the SDK.
    Assert.Null(last("customEvent", "Huge"));
    Assert.Null(last("revenueTracking", 299));
    Metrics.track_aggregate_event(new MetricEventData("Drop", 3), 5);
    Assert.Null(last("customEvent", "Drop"));
    Metrics.track_aggregate_event(new MetricEventData("Drop", 3), 5);
    Assert.Equal("5", kt("Drop")["v"]);

    Host.Pause(true);
    // The offline count is 3: Spin, the 199 revenue and the first Drop, all sent while
    // unreachable.
    Assert.Equal(3, PlayerPrefs.GetInt("METRICS_OFFLINE_QUEUE_COUNT"));
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    Host.Pause(false);
    Metrics.track_aggregate_event(new MetricEventData("Drop", 2), 5);
    Host.Pause(true);
    // Once back online, resuming and pausing again brings the saved count to 0.
    Assert.Equal(0, PlayerPrefs.GetInt("METRICS_OFFLINE_QUEUE_COUNT"));
    restart();
    Metrics.track_aggregate_event(new MetricEventData("Drop", 2), 5);
    Assert.Equal("5", kt("Drop")["v"]);
    // With a saved count of 999, the next launch sends no Spin.
    PlayerPrefs.SetInt("METRICS_OFFLINE_QUEUE_COUNT", 999);
    restart();
    Metrics.track_event(new MetricEventData("Spin"));
    Assert.Null(last("customEvent", "Spin"));
  }

  [Fact]
  public void Start_up_keeps_legacy_install_date_and_moves_update_time_for_a_new_version() {
    PlayerPrefs.FilePath = null;
    // Legacy separate year, month and day keys and a float app_version are written before
    // start-up.
    PlayerPrefs.SetInt("install_year", 2012);
    PlayerPrefs.SetInt("install_month", 5);
    PlayerPrefs.SetInt("install_day", 6);
    PlayerPrefs.SetFloat("app_version", 0.9f);
    selection_screen(keep_prefs: true);
    // The install date is rebuilt from the legacy keys, while the update time becomes today
    // because the stored version is treated as new.
    Assert.Equal(new DateTime(2012, 5, 6), TimeUtility.get_install_datetime(TimeUtility.INSTALL_TIME, DateTime.MinValue));
    Assert.Equal(DateTime.Now.Date, TimeUtility.get_update_datetime(TimeUtility.UPDATE_TIME, DateTime.MinValue).Date);
    // Exactly one startSession call is made, and its fourth argument is false.
    Assert.Equal(false, SdkCalls.All.Single(c => c.Method == "startSession").Args[3]);
    Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("GCAppsFlyer.initialize"));

    // On a second start with the version already saved, an update time set in between is kept.
    TimeUtility.save_date_with_key(TimeUtility.UPDATE_TIME, new DateTime(2014, 1, 1));
    selection_screen(keep_prefs: true);
    Assert.Equal(new DateTime(2014, 1, 1), TimeUtility.get_update_datetime(TimeUtility.UPDATE_TIME, DateTime.MinValue));
  }

  [Fact]
  public void DebugManager_logs_at_or_above_its_level_with_the_caller() {
    var text = new StringWriter();
    // The debug writer and the log level are static, so both are restored in finally.
    TextWriter was = Debug.Out;
    Debug.Out = text;
    try {
      DebugManager.LogLevel = LogLevel.LogWarning;
      // log_debug is below LogWarning and prints nothing. Each of the other two prints a prefixed
      // line followed by the caller as Class::Method.
      DebugManager.log_debug("quiet");
      DebugManager.log_warning("loud");
      DebugManager.log(LogLevel.LogError, "bad");
    } finally {
      Debug.Out = was;
      DebugManager.LogLevel = LogLevel.LogNone;
    }
    string caller = "LibraryTests::" + nameof(DebugManager_logs_at_or_above_its_level_with_the_caller);
    // Carriage returns are removed so the comparison holds with either line ending.
    Assert.Equal("Warning: loud\n" + caller + "\nError: bad\n" + caller + "\n", text.ToString().Replace("\r", ""));
  }

  [Fact]
  public void L4_utilities() {
    fresh();
    // One day after the epoch is 86400 seconds.
    Assert.Equal(86400d, DateTimeUtilities.get_timestamp_from_epoch_double(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc)));
    Assert.Equal("12", VerySimpleXml.NodeValue(VerySimpleXml.StartNode("coins", 2) + "12" + VerySimpleXml.EndNode("coins"), "coins"));
    // The default 480x800 screen is a_3_x_5, and 1920x1080 is a_4_x_5.
    Assert.Equal(MPTKAspectRatio.a_3_x_5, AspectRatios.GetAspectRatio());
    Screen.width = 1920;
    Screen.height = 1080;
    Assert.Equal(MPTKAspectRatio.a_4_x_5, AspectRatios.GetAspectRatio());
    Assert.Equal("4.4.2", SystemInfoHelper.GetOSVersionNumber());
    // As text "4.4.2" would sort after "4.10", so the false result shows the version parts are
    // compared as numbers (4 < 10).
    Assert.False(SystemInfoHelper.OSVersionIsGreaterOrEqualToThisVersion("4.10"));

    resource("LibraryTable", "{\"name\": \"China\", \"sets\": [1, 2]}");
    // A JSON resource found through the inserted folder is read as a hashtable.
    Assert.Equal("China", TextAssetManager.get_hashtable("LibraryTable")["name"]);
    resource("URLData", "{\"type\": \"URLData\", \"m_platform_name\": \"Android\", \"m_app_data\": [{\"m_platform_id\": \"android\", \"m_app_data\": [{\"m_app_type\": \"TermsOfService\", \"m_url\": \"http://127.0.0.1/terms\"}]}]}");
    // Only a TermsOfService entry is given, so the privacy policy URL has no entry to return.
    Assert.Equal("http://127.0.0.1/terms", URLData.TermsOfServiceURL);
    Assert.Equal("", URLData.PrivacyPolicyURL);
    Assert.Equal(1f, AppInfo.Instance.Version);
    // On this platform PlatformInt picks m_google and PlatformFloat picks m_android over their
    // defaults.
    Assert.Equal(2, new PlatformInt { m_default = 1, m_google = 2, m_amazon = 3 }.Value);
    Assert.Equal(1.5f, new PlatformFloat { m_default = 1f, m_android = 1.5f }.Value);
  }

  [Fact]
  public void Ordinals_of_11_to_13_in_every_hundred_end_in_th() {
    // 11, 12 and 13 take th where 1, 2 and 3 take st, nd and rd. 111 to 113 show the rule follows
    // the last two digits, and 122 still takes nd.
    Assert.Equal(new[] { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "101st", "111th", "112th", "113th", "122nd" },
      new[] { 1, 2, 3, 4, 11, 12, 13, 21, 101, 111, 112, 113, 122 }.Select(MathHelper.make_ordinal));
  }

  [Fact]
  public void Legacy_logoff_time_later_in_the_year_is_last_year() {
    fresh();
    // The legacy keys hold month, day, hour and minute but no year. Month 12, day 31 at 23:59 lies
    // ahead of now, so it is placed in last year and the old keys are deleted.
    PlayerPrefs.SetInt("A_logoff_month", 12);
    PlayerPrefs.SetInt("A_logoff_day", 31);
    PlayerPrefs.SetInt("A_logoff_hour", 23);
    PlayerPrefs.SetInt("A_logoff_minute", 59);
    TimeUtility.update_legacy_logoff_timestamp("A_");
    Assert.Equal(new DateTime(DateTime.Now.Year - 1, 12, 31), TimeUtility.get_date_from_key("A_logoff_time", DateTime.MinValue).Date);
    Assert.False(PlayerPrefs.HasKey("A_logoff_month"));
  }

  [Fact]
  public void L5_WWWHttpCall_gets_a_page_from_this_machine_and_an_error_status() {
    fresh();
    // Binding to port 0 gets a free port, which is released so HttpListener can claim it.
    var probe = new TcpListener(IPAddress.Loopback, 0);
    probe.Start();
    string url = "http://127.0.0.1:" + ((IPEndPoint) probe.LocalEndpoint).Port + "/";
    probe.Stop();
    using var server = new HttpListener();
    server.Prefixes.Add(url);
    server.Start();
    // A background thread answers exactly two requests: /page with 200, anything else with 404,
    // and both with the body "hello".
    new Thread(() => {
      for (int n = 0; n < 2; n++) {
        HttpListenerContext ctx = server.GetContext();
        ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/page" ? 200 : 404;
        ctx.Response.OutputStream.Write(Encoding.UTF8.GetBytes("hello"));
        ctx.Response.Close();
      }
    }) { IsBackground = true }.Start();

    var got = new List<HttpCallResponse>();
    foreach (string path in new[] { "page", "missing" }) {
      var response = make<HttpCallResponse>("Response");
      var call = new WWWHttpCall();
      // init gives the response got.Add as its completion callback, so each response is appended
      // when done.
      response.init(call, got.Add);
      call.connect(new HttpCallRequest { UrlStr = url + path }, response);
      // Frames are pumped with 5 ms sleeps, at most 1000 times (about 5 s), until this response's
      // callback fires.
      for (int n = 0; n < 1000 && !got.Contains(response); n++) {
        Host.Frame();
        Thread.Sleep(5);
      }
    }
    Assert.Equal(new object[] { "hello", HttpCallResponse.HttpStatus.OK }, new object[] { Encoding.UTF8.GetString(got[0].Data), got[0].StatusCode });
    // The 404 is reported as ExceptionThrown, with the status line as ErrorStr.
    Assert.Equal(new object[] { HttpCallResponse.NetworkErrors.ExceptionThrown, "404 Not Found" }, new object[] { got[1].ErrorCode, got[1].ErrorStr });
  }

  [Fact]
  public void L5_CoroutineManager_one_per_owner_and_name() {
    fresh();
    int ticks = 0;
    // Each step adds one; the first step runs when the coroutine starts.
    IEnumerator tick() {
      while (true) {
        ticks++;
        yield return null;
      }
    }
    CoroutineManager manager = CoroutineManager.Instance;
    var owner = new object();
    Assert.True(manager.start_coroutine(owner, "tick", tick()));
    // A second start for the same owner and name is refused, and its iterator never runs. Two
    // coroutines step on start (2) and again on the frame (4).
    Assert.False(manager.start_coroutine(owner, "tick", tick()));
    Assert.True(manager.start_coroutine(new object(), "tick", tick()));
    Host.Frame();
    Assert.Equal(4, ticks);
    manager.stop_coroutine(owner, "tick");
    // After the first is stopped, only the other steps on the frame: 5.
    Host.Frame();
    Assert.Equal(5, ticks);
    // The restart steps once (6). stop_all_coroutines then stops both, so the frame adds nothing.
    Assert.True(manager.start_coroutine(owner, "tick", tick()));
    manager.stop_all_coroutines();
    Host.Frame();
    Assert.Equal(6, ticks);
  }

  /// <summary>
  /// Counts the touches it is shown and lets them through only while Pass is set.
  /// </summary>
  private class Layer : IInputLayer {
    public bool Pass;
    public int Seen;
    public bool should_continue_processing(List<TouchResult> touches) {
      Seen += touches.Count;
      return Pass;
    }
  }

  [Fact]
  public void L5_InputManager_layers_see_touches_first() {
    fresh();
    make<Camera>("Camera");
    GameObject target = button("Button", 0f);
    var got = new List<GameObject>();
    // Records the object under the first touch of each result that gets past the layers.
    InputManager.OnTouchResultEvent += touches => got.Add(touches[0].TouchedObject);
    var layer = new Layer();
    InputManager.add_input_layer(layer);
    Levels.Tap("Button");
    // A tap reaches the layer as two touches. With Pass false nothing reaches the event.
    Assert.Equal(2, layer.Seen);
    Assert.Empty(got);
    layer.Pass = true;
    Levels.Tap("Button");
    // Once the layer passes, both touches of the tap reach the handler with the button.
    Assert.Equal(new[] { target, target }, got);
    InputManager.remove_input_layer(layer);
    Assert.False(InputManager.contains_input_layer(layer));
  }

  [Fact]
  public void L5_network_and_session_events() {
    fresh();
    var heard = new List<string>();
    NetworkStateManager.OnConnectedEvent += c => heard.Add("connected " + c);
    SessionManager.OnApplicationPauseEvent += s => heard.Add("pause " + s);
    SessionManager.OnApplicationResumeEvent += s => heard.Add("resume " + s);
    SessionManager.OnApplicationQuitEvent += () => heard.Add("quit");
    // Order of events: 10.5 s offline gives connected False. The first pause and resume report
    // True and bring connected True back. After set_start_new_session_on_resume(false) they report
    // False, and quit comes last.
    Host.Frame();
    Application.internetReachability = NetworkReachability.NotReachable;
    Host.Run(10.5f);
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    Host.Pause(true);
    Host.Pause(false);
    SessionManager.set_start_new_session_on_resume(false);
    Host.Pause(true);
    Host.Pause(false);
    Host.Quit();
    Assert.Equal(new[] { "connected False", "pause True", "resume True", "connected True", "pause False", "resume False", "quit" }, heard);
    // Two sessions fit the first run plus the one started on the first resume.
    Assert.Equal(2, SessionManager.get_num_sessions_played());
  }

  [Fact]
  public void L5_PopupMessage_shows_and_clears_texts() {
    fresh();
    // The population counters are static and outlive the test instance, so they are zeroed first.
    TestSupport.SetStatic(typeof(PopupMessage), "s_coin_gain_coroutine_population", 0);
    TestSupport.SetStatic(typeof(PopupMessage), "s_simple_text_coroutine_population", 0);
    var popup = make<PopupMessage>("Popup", false);
    TextMesh text = make<TextMesh>("Text"), coins = make<TextMesh>("Coins");
    Levels.Set(popup, "m_text_object", text);
    Levels.Set(popup, "m_coin_gain_object", coins.gameObject);
    Levels.Set(popup, "m_coin_gain_text_object", coins);
    popup.gameObject.SetActive(true);
    Host.Frame();
    PopupMessage.show(PopupMessage.PopupType.SimpleText, "Hello", 1f);
    PopupMessage.show(PopupMessage.PopupType.CoinsGained, "+5\nCoins!", 1f);
    Assert.Equal(new[] { "Hello", "+5\nCoins!" }, new[] { text.text, coins.text });
    // Timing: Hello is shown at 0 for 1 s, and Again replaces it at 0.5. At 1.2 the coin popup (1
    // s) is hidden while Again still shows; at 1.7, past 0.5 + 1, the text is cleared.
    Host.Run(0.5f);
    PopupMessage.show(PopupMessage.PopupType.SimpleText, "Again", 1f);
    Host.Run(0.7f);
    Assert.Equal("Again", text.text);
    Assert.False(coins.gameObject.activeSelf);
    Host.Run(0.5f);
    Assert.Equal("", text.text);
  }

  [Fact]
  public void L5_ExitPrompt_slides_restores_buttons_and_quits() {
    fresh();
    Camera cam = make<Camera>("Camera");
    var prompt = make<ExitPrompt>("ExitPrompt", false);
    var screen = new GameObject("PromptScreen");
    // Confirm and cancel sit at x -1 and x 1, so a touch at either screen point hits only that
    // button.
    GameObject confirm = button("Confirm", -1f), cancel = button("Cancel", 1f);
    Levels.Set(prompt, "m_prompt_screen", screen);
    Levels.Set(prompt, "m_confirm_button", confirm);
    Levels.Set(prompt, "m_cancel_button", cancel);
    Levels.Set(prompt, "m_input_blocker", button("Blocker", 0f, 9f));
    Levels.Set(prompt, "m_prompt_text", new TextMesh[0]);
    prompt.gameObject.SetActive(true);
    Host.Frame();
    prompt.toggle_prompt();
    Host.Run(0.6f);
    // 0.6 s is enough for the slide to finish with the screen at y -0.36.
    Assert.Equal(-0.36f, screen.transform.localPosition.y, 3);

    // A Began touch on Cancel shrinks it to 0.95. An Ended touch on Confirm, where no press began,
    // puts both back to 1.
    Input.QueueTouches(new Touch { position = cam.WorldToScreenPoint(cancel.transform.position), phase = TouchPhase.Began });
    Host.Frame();
    Assert.Equal(0.95f, cancel.transform.localScale.x, 3);
    Input.QueueTouches(new Touch { position = cam.WorldToScreenPoint(confirm.transform.position), phase = TouchPhase.Ended });
    Host.Frame();
    Assert.Equal(new[] { 1f, 1f }, new[] { cancel.transform.localScale.x, confirm.transform.localScale.x });

    Levels.Tap("Cancel");
    Host.Run(0.6f);
    // Cancel slides the screen back to 0 and hides the prompt.
    Assert.Equal(0f, screen.transform.localPosition.y, 3);
    Assert.False(prompt.is_visible());
    prompt.toggle_prompt();
    Host.Run(0.6f);
    // Confirm requests a quit even with no network.
    Application.internetReachability = NetworkReachability.NotReachable;
    Levels.Tap("Confirm");
    Assert.True(Host.QuitRequested);
  }
}
