/*
 * Metrics and A/B (G23, L3), the library's utilities (L4) and infrastructure (L5), the start-up
 * that starts analytics (B4), and the mends B3, B8, B11, B12.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SdkStandIns;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

public class LibraryTests : IDisposable {
  private readonly string m_dir = Path.Combine(Path.GetTempPath(), "library-" + Guid.NewGuid().ToString("N"));

  public LibraryTests() { Directory.CreateDirectory(m_dir); }

  public void Dispose() {
    Resources.Folders.Remove(m_dir);
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    Screen.width = 480;
    Screen.height = 800;
    TestSupport.SetStatic(typeof(AppIDs), "s_instance", null);
    Directory.Delete(m_dir, true);
  }

  /// <summary>A fresh player (or, with keep_prefs, the next run of the same one) on the level; the library's singletons are forgotten.</summary>
  private void fresh(string level, bool keep_prefs = false) {
    if (!keep_prefs) {
      PlayerPrefs.FilePath = null;
    }
    SdkCalls.Reset();
    foreach (Type t in new[] { typeof(Metrics), typeof(SessionManager), typeof(NetworkStateManager), typeof(InputManager), typeof(CoroutineManager), typeof(ABTestManager), typeof(AppInfo), typeof(URLData), typeof(AdSystem) }) {
      TestSupport.SetStatic(t, "s_instance", null);
    }
    TestSupport.SetStatic(typeof(PopupMessage), "s_singleton", null);
    TestSupport.SetStatic(typeof(DeviceUtilities), "s_advertiser_id", null);
    TestSupport.SetStatic(typeof(ABTestManager), "s_downloads_finshed", false);
    TestSupport.SetStatic(typeof(AppsFlyer), "s_initialized", false);
    TestSupport.SetStatic(typeof(GameSelectionSceneBehavior), "s_services_started", false);
    Application.persistentDataPath = m_dir;
    Levels.Start(level);
  }

  /// <summary>The next run of the same player, with Metrics started.</summary>
  private void restart(bool keep_prefs = true) {
    fresh("China", keep_prefs);
    Metrics.initialize("ad-id", false);
    Host.Frame();
  }

  /// <summary>The selection scene's start-up behaviour, as the first scene wakes it.</summary>
  private static void start_up() { new GameObject("GameSelectionScene").AddComponent<GameSelectionSceneBehavior>(); }

  private static SdkCall last(string method, object first) {
    return SdkCalls.All.LastOrDefault(c => c.Method == method && Equals(c.Args[0], first));
  }
  private static Dictionary<string, string> kt(string name) { return (Dictionary<string, string>) last("customEvent", name).Args[1]; }
  private static Dictionary<string, object> lp(string method, string name) { return (Dictionary<string, object>) last(method, name).Args.Last(); }

  private static T make<T>(string name, bool active = true) where T : Component {
    var go = new GameObject(name);
    go.SetActive(active);
    return go.AddComponent<T>();
  }

  private void resource(string name, string text) {
    File.WriteAllText(Path.Combine(m_dir, name + ".json"), text);
    if (!Resources.Folders.Contains(m_dir)) {
      Resources.Folders.Insert(0, m_dir);
    }
  }

  [Fact]
  public void G23_gameplay_events_reach_analytics_with_their_parameters_AB_values_apply_states_advance() {
    fresh("GameSelection");
    start_up();
    SdkCall session = SdkCalls.All.Single(c => c.Method == "startSession");
    Assert.Equal(new object[] { true, SystemInfo.deviceUniqueIdentifier }, new[] { session.Args[3], session.Args[6] });
    Assert.Equal("GooglePlay", lp("Start", SystemInfo.deviceUniqueIdentifier)["platform"]);
    Host.LoadLevel("China");

    GameState.game_script = make<GameState>("GameState", false);
    GameState.player_coins = 40;
    var progression = make<Progression>("Progression");
    progression.current_xp_display = make<TextMesh>("XP");
    progression.current_level_display = make<TextMesh>("Level");
    progression.OBJ_LEVEL_BAR_PROGRESS = new GameObject("Bar").transform;
    Progression.current_xp = 0;
    Progression.Set_Progression();
    progression.Add_XP(55);
    Assert.Equal(new Dictionary<string, string> { { "st1", "Stats" }, { "st2", "Level" }, { "l", "2" }, { "data", "{\"Machine\":\"China\"}" } }, kt("Level_Up"));
    Assert.Equal(2, lp("Track", "Stats:Level:Level_Up")["Level"]);

    Host.Run(61f);
    Assert.Equal("55", kt("XPGained")["v"]);
    GameState.game_script.m_metrics_timer = 61f;
    GameState.game_script.Track_Coin_Drop_Rate();
    Assert.Equal("Gameplay", kt("CoinDropRate")["st1"]);

    var offer = make<IAPOffer>("Offer");
    Levels.Set(offer, "m_name", "coins_1");
    Assert.Null(offer.purchase());
    Assert.Equal("{\"offer\":\"coins_1\"}", kt("PurchaseInitiated")["data"]);
    Assert.Contains("No offer ID", kt("PurchaseFailed")["data"]);

    ABTestFunctions.m_short_session_later_time = 150f;
    make<ABTestFunctions>("ABTest").Update_Short_Session_AB_Values();
    Assert.Equal(160f, ABTestFunctions.m_short_session_later_time);

    MetricsJavascriptInformationConverter.set_coin_balance(GameState.player_coins);
    make<InGameUserInterfaceBehavior>("UI", false).Set_Position_To_Options_Menu();
    Assert.Equal(new Dictionary<string, object> { { "Level", 2 }, { "CoinBalance", 40 } }, lp("AdvanceTo", "China:Options"));
  }
  [Fact]
  public void L3_metrics_sends_custom_revenue_and_aggregate_events_with_global_data_and_keeps_its_offline_count() {
    Application.internetReachability = NetworkReachability.NotReachable;
    restart(keep_prefs: false);
    ABTestManager.OnInitialized += delegate { };
    Metrics.add_global_event_data("Machine", "China");
    Metrics.set_global_event_level(3);

    Metrics.track_event(new MetricEventData("Spin", "Gameplay", "Wheel", 7, new Dictionary<string, string> { { "Prize", "fan" } }));
    Assert.Equal(new Dictionary<string, string> { { "st1", "Gameplay" }, { "st2", "Wheel" }, { "v", "7" }, { "l", "3" }, { "data", "{\"Prize\":\"fan\",\"Machine\":\"China\"}" } }, kt("Spin"));
    Assert.Equal(new Dictionary<string, object> { { "Value", 7 }, { "Level", 3 }, { "Prize", "fan" }, { "Machine", "China" } }, lp("Track", "Gameplay:Wheel:Spin"));
    Metrics.track_event(new RevenueEventData(199, RevenueTransactionType.Direct));
    Assert.Equal(new Dictionary<string, string> { { "tu", "direct" } }, last("revenueTracking", 199).Args[1]);
    Metrics.track_aggregate_event(new MetricEventData("Drop", 3), 5);
    Assert.Null(last("customEvent", "Drop"));
    Metrics.track_aggregate_event(new MetricEventData("Drop", 3), 5);
    Assert.Equal("5", kt("Drop")["v"]);

    Host.Pause(true);
    Assert.Equal(3, PlayerPrefs.GetInt("METRICS_OFFLINE_QUEUE_COUNT"));
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    Host.Pause(false);
    Host.Pause(true);
    Assert.Equal(0, PlayerPrefs.GetInt("METRICS_OFFLINE_QUEUE_COUNT"));

    restart();
    Metrics.track_aggregate_event(new MetricEventData("Drop", 4), 5);
    Assert.Equal("5", kt("Drop")["v"]);
    PlayerPrefs.SetInt("METRICS_OFFLINE_QUEUE_COUNT", 999);
    restart();
    Metrics.track_event(new MetricEventData("Spin"));
    Assert.Null(last("customEvent", "Spin"));
  }
  [Fact]
  public void Metrics_saves_its_aggregate_buffer_again_over_the_file_it_saved_before() {
    restart(keep_prefs: false);
    Metrics.track_aggregate_event(new MetricEventData("Drop", 1), 5);
    Host.Pause(true);
    Metrics.track_aggregate_event(new MetricEventData("Drop", 3), 5);
    Host.Pause(true);
    restart();
    Metrics.track_aggregate_event(new MetricEventData("Drop", 1), 5);
    Assert.Equal("5", kt("Drop")["v"]);
  }
}
