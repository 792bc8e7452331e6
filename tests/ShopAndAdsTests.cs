/*
 * Runs the shop and the ad system through scenes, native messages and, where needed, a local HTTP
 * server that answers receipt checks. The constructor clears the static event handlers and state
 * that ad and reward classes keep between tests, and points server calls at a port where nothing
 * listens, so only tests that call serve reach a server. Dispose stops the server, removes any
 * extra resource folder and restores the statics it changed. pay_google and the Amazon setup make
 * the store answer each purchase as paid, and run_until gives network replies real time to arrive.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using SdkStandIns;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

public class ShopAndAdsTests : IDisposable {
  private HttpListener m_server;
  private string m_received;
  private string m_folder;
  private readonly string m_base_url = GCServerCall.DefaultBaseUrl;

  public ShopAndAdsTests() {
    PlayerPrefs.FilePath = null;
    SdkCalls.Reset();
    AndroidJavaObject.Calls.Clear();
    // Every static delegate and the quit flag of these types are set to their default, and for the
    // Tapjoy adapter every non-constant static too. Otherwise handlers from earlier tests would
    // still be subscribed and a reward would be counted more than once.
    foreach (Type t in new[] { typeof(AdSystemCore), typeof(IncentivizedRewards), typeof(TapjoyAdapter) }) {
      foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)) {
        if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.Name.Contains("QuitOnInterstitial") || t == typeof(TapjoyAdapter) && !f.IsLiteral) {
          // Value-type fields get their default from Activator.CreateInstance; reference fields
          // get null.
          f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }
      }
    }
    TestSupport.SetStatic(typeof(AdSystem), "m_last_interstitial_time", -1f);
    TestSupport.SetStatic(typeof(AppIDs), "s_instance", null);
    // Nothing listens on port 1, so a server call fails unless serve replaces this address.
    GCServerCall.DefaultBaseUrl = "http://127.0.0.1:1/";
    CryptoUtilities.EncryptKey = string.Empty;
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
  }

  public void Dispose() {
    m_server?.Stop();
    if (m_folder != null) {
      Resources.Folders.Remove(m_folder);
    }
    TestSupport.SetStatic(typeof(AppIDs), "s_instance", null);
    SdkCalls.Reset();
    GCServerCall.DefaultBaseUrl = m_base_url;
    CryptoUtilities.EncryptKey = string.Empty;
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
  }

  /// <summary>A player who installed two days ago, on the given level.</summary>
  private static void start(string level) {
    // Both dates are saved before the level loads, so it treats the player as installed two days
    // ago, and one second then runs after loading.
    TimeUtility.save_date_with_key("install_time", DateTime.Now.AddDays(-2));
    TimeUtility.save_date_with_key("update_time", DateTime.Now.AddDays(-2));
    Levels.Start(level);
    Host.Run(1f);
  }

  /// <summary>Runs frames (letting real time pass for the network) until the condition holds.</summary>
  private static void run_until(Func<bool> done) {
    // Up to 400 frames with 5 ms sleeps: at least two seconds of real time before it gives up
    // without failing.
    for (int i = 0; i < 400 && !done(); i++) {
      Host.Frame();
      Thread.Sleep(5);
    }
  }

  /// <summary>The receipt-check server's stand-in: refuses every call (status -1), or answers with the code it was sent (or m_code) and m_status.</summary>
  private int m_status = -1;
  private string m_code;
  private void serve() {
    m_server = new HttpListener();
    // A port from 20000 to 39999 is picked at random for each server.
    int port = 20000 + new System.Random().Next(20000);
    m_server.Prefixes.Add("http://127.0.0.1:" + port + "/");
    m_server.Start();
    GCServerCall.DefaultBaseUrl = "http://127.0.0.1:" + port + "/";
    m_server.BeginGetContext(answer, null);
  }
  /// <summary>
  /// Each request's path and URL-decoded body are stored in m_received for the asserts.
  /// </summary>
  private void answer(IAsyncResult r) {
    HttpListenerContext c;
    try {
      c = m_server.EndGetContext(r);
      // The next request is armed before this one is handled, so calls that follow are answered
      // too; once the listener stops, EndGetContext throws and the handler returns.
      m_server.BeginGetContext(answer, null);
    } catch (Exception) {
      return;   // stopped
    }
    m_received = c.Request.RawUrl + " " + WebUtility.UrlDecode(new StreamReader(c.Request.InputStream).ReadToEnd());
    if (m_status < 0) {
      c.Response.StatusCode = 403;
    } else {
      // The JSON after "data=" must carry verify.code, which is echoed back unless m_code is set,
      // together with m_status.
      string sent = JsonDocument.Parse(m_received.Substring(m_received.IndexOf("data=") + 5)).RootElement.GetProperty("verify").GetProperty("code").GetString();
      byte[] body = Encoding.UTF8.GetBytes("{\"success\":true,\"data\":{\"verify\":{\"code\":\"" + (m_code ?? sent) + "\",\"status\":" + m_status + "}}}");
      c.Response.OutputStream.Write(body, 0, body.Length);
    }
    c.Response.Close();
  }

  private static void pay_google() {
    // From here on, every purchase request is answered at once as a successful purchase of the
    // asked sku.
    GoogleIAB.purchaseAnswer = sku => NativeSide.answer(NativeSide.manager<GoogleIABManager>("GoogleIABManager"), "purchaseSucceeded",
      JsonSerializer.Serialize(new GooglePurchase { productId = sku, orderId = "1", purchaseToken = "token" }));
  }

  /// <summary>
  /// Counts recorded device calls containing the text, so a count of 1 means the call was made
  /// exactly once.
  /// </summary>
  private static int device_calls(string what) { return AndroidJavaObject.Calls.Count(c => c.Contains(what)); }

  [Fact]
  public void G13_coin_pack_is_cancelled_by_the_store_and_credited_once_paid_after_the_receipt_check() {
    serve();
    start("China");
    int coins = GameState.player_coins;
    Program.Run("tap CoinShopButton");
    Program.Run("tap BuyCoins1");
    Program.Run("wait 1");
    // Before pay_google the store does not pay, so the first purchase is cancelled, no coins are
    // added and no purchase stays in progress.
    Assert.Equal("Purchase Cancelled", TestSupport.Popup("m_text_object"));
    Assert.Equal(coins, GameState.player_coins);
    Assert.False(IAPManager.Instance.PurchaseInProgress);

    pay_google();
    Program.Run("tap BuyCoins2");
    // Crediting waits for the receipt reply, so frames run until the coins change.
    run_until(() => GameState.player_coins != coins);

    Assert.Equal(coins + 500, GameState.player_coins);
    Assert.Equal("+500\nCoins!", TestSupport.Popup("m_coin_gain_text_object"));
    Assert.StartsWith("/store.php ", m_received);
    Assert.Contains("\"product_id\":\"tier_5_coins\"", m_received);
    // After crediting, the purchase is no longer among those the store holds.
    Assert.Empty(GoogleIAB.ownedPurchases);
  }

  [Fact]
  public void G14_unlock_item_bought_is_granted_and_cannot_be_bought_again() {
    start("Europe");
    pay_google();
    Program.Run("native IABAndroidManager purchase_product Luggage");
    run_until(() => PlayerPrefs.GetInt("obtained_luggage", 0) == 1);

    Assert.Equal(1, GameState.machine_unlocking_manager_script.obtainedLuggage);
    Assert.Equal("Received\nLuggage!", TestSupport.Popup("m_text_object"));
    // Once granted, the luggage offer is no longer for sale.
    Assert.False(IAPManager.Instance.get_offer_by_name("Luggage").available_for_purchase());
  }

  [Fact]
  public void G15_free_coins_asks_for_the_rewarded_ad_and_video_and_offer_wall_rewards_credit_coins() {
    start("China");
    int coins = GameState.player_coins;
    Program.Run("tap FreeCoinsButton");
    Assert.Equal(1, device_calls("GCFyberAndroid.instance.show_interstitial"));
    Program.Run("native AdSystem rewardGranted {\"REWARD_AMOUNT\":\"10\",\"PROVIDER_NAME\":\"Fyber\"}");
    Program.Run("native AdSystem dismissedInterstitial Fyber");
    // A reward of 10 gives 6 coins.
    Assert.Equal(coins + 6, GameState.player_coins);
    Assert.Equal("+6\nCoins!", TestSupport.Popup("m_coin_gain_text_object"));

    Program.Run("wait 5");
    Program.Run("tap FreeCoinsButton");
    Program.Run("native AdSystem failedToLoadInterstitial Fyber");   // no video: the offer wall is next
    Assert.Contains(SdkCalls.All, c => c.Method == "ShowOffers");
    TapjoyPlugin.tapPoints = 25;   // earned on the wall
    Program.Run("native TapjoyPlugin ViewClosed OFFERWALL");
    Program.Run("wait 16");
    // The 25 points earned on the wall are added to the earlier 6, making 31, and the points are
    // reset to 0.
    Assert.Equal(coins + 31, GameState.player_coins);
    Assert.Equal(0, TapjoyPlugin.tapPoints);

    // The ad object made anew (as a level that finds none makes it) rewards once, not for the old one too
    UnityEngine.Object.Destroy(GameObject.Find("AdSystemForWorldTour"));
    Application.LoadLevel("China");
    Program.Run("wait 1");
    coins = GameState.player_coins;
    Program.Run("native AdSystem rewardGranted {\"REWARD_AMOUNT\":\"10\",\"PROVIDER_NAME\":\"Fyber\"}");
    // Only the new ad object pays, so the same reward adds 6 again, not 12.
    Assert.Equal(coins + 6, GameState.player_coins);
  }

  [Fact]
  public void G16_banner_from_the_profile_and_launch_interstitial_through_its_timers_with_fallback() {
    // The session count is set before the level loads.
    PlayerPrefs.SetInt("Sessions:num_played", 5);
    start("China");
    Assert.Equal(1, device_calls("GCMoPubAndroid.instance.banner_enable"));
    Assert.Equal(1, device_calls("GCMoPubAndroid.instance.banner_show"));
    Program.Run("native AdSystem failedToLoadBanner MoPub");
    Assert.Equal(1, device_calls("GCAdMobAndroid.instance.banner_enable"));

    Program.Run("wait 30");
    Program.Run("pause");
    // Pause and resume with a logoff ten minutes back counts as a relaunch and requests the launch
    // interstitial.
    TimeUtility.save_date_with_key("logoff_time", DateTime.Now.AddMinutes(-10));
    Program.Run("resume");
    Assert.Equal(1, device_calls("GCChartboostAndroid.instance.request_interstitial"));
    Assert.True(AdSystem.is_interstitial_active());
    Program.Run("native AdSystem failedToLoadInterstitial Chartboost: default");
    // The failed first provider falls through to the next one.
    Assert.Equal(1, device_calls("GCMoPubAndroid.instance.request_interstitial"));

    Program.Run("wait 5");
    Assert.False(AdSystem.show_interstitial("default"));   // the 90-second cooldown

    Program.Run("wait 90");
    GameState.player_coins = 1;   // the last coin drops: out of coins
    // Spending the last coin leaves the player out of coins, which leads to a second request after
    // 11 seconds.
    GameState.pan_player_script.StartCoroutine(GameState.pan_player_script.Add_Coin_To_Player(-1, true));
    Program.Run("wait 11");
    Assert.Equal(2, device_calls("GCChartboostAndroid.instance.request_interstitial"));
  }

  [Fact]
  public void Banner_falls_back_to_the_internal_banner_whose_touch_tracks_the_click_and_opens_its_app_in_the_store() {
    start("China");
    Program.Run("native AdSystem failedToLoadBanner MoPub");
    Program.Run("native AdSystem failedToLoadBanner AdMob");
    // Both banner services fail, so the internal banner takes the strip at the top of the screen.
    Program.Run("touch 80 70");   // in the banner's strip, under the coin shop button
    SdkCall click = SdkCalls.All.Single(c => c.Method == "customEvent" && c.ToString().Contains("InternalBannerClicked"));
    // The touch goes to the banner only; the coin shop button under it gets none.
    Assert.DoesNotContain(SdkCalls.All, c => c.ToString().Contains("China:CoinShop"));
    // The click event's first argument names an app type, whose store URL must be opened exactly
    // once.
    string url = URLData.Instance.get_url_by_app_type((AppType) Enum.Parse(typeof(AppType), (string) click.Args[0]));
    Assert.Equal(1, device_calls("OpenMarket(" + url + ", 0)"));
  }

  [Fact]
  public void G22_legacy_tapjoy_and_cross_promotion_totals_become_coins_once() {
    TapjoyAndroid.tapPoints = 40;
    start("China");
    int coins = GameState.player_coins;
    Program.Run("wait 4");
    // The 40 points are paid once after the level starts, with this popup text.
    Assert.Equal(coins + 40, GameState.player_coins);
    Assert.Equal("+40 Coins!", TestSupport.Popup("m_coin_gain_text_object"));

    Program.Run("pause");
    Program.Run("resume");
    Program.Run("wait 4");
    Program.Run("native CrossPromoManager points_from_server 30");
    Program.Run("native CrossPromoManager points_from_server 30");
    // 40 plus one payment of 30: the repeated total adds nothing, and each received total is kept
    // in prefs.
    Assert.Equal(coins + 70, GameState.player_coins);
    Assert.Equal(40, PlayerPrefs.GetInt("China_tj_points_rec"));
    Assert.Equal(30, PlayerPrefs.GetInt("China_cp_points_rec"));
  }

  /// <summary>
  /// Asks the mediation's limiter and, if it allows, records a showing with the global set, as a
  /// real show would.
  /// </summary>
  private static bool ask(AdMediation m, AdLimiterSet global) {
    if (!m.m_limiter.should_show(global)) {
      return false;
    }
    m.m_limiter.shown(global);
    return true;
  }

  [Fact]
  public void Profile_limiters_skip_time_out_cap_per_period_and_ignore_the_global_set() {
    Levels.Start("Loading");
    AdSystemProfile p = AdSystemProfileParserJSON.parse("{\"P\":[{\"GlobalLimiter.Interstitial\":[{\"MaxPerPeriod\":{\"Times\":2,\"Seconds\":60}}]},"
      + "{\"Mediation\":{\"ServiceType\":\"Interstitial\",\"PlacementAlias\":\"a\",\"Limiter\":[{\"Skip\":{\"Interval\":2}}],\"Providers\":{}}},"
      + "{\"Mediation\":{\"ServiceType\":\"OfferWall\",\"PlacementAlias\":\"b\",\"Limiter\":[{\"IgnoreGlobal\":{}},{\"Timeout\":{\"Seconds\":10}}],\"Providers\":{}}}]}");
    AdMediation a = p.get_mediation("a", AdMediation.ServiceType.Interstitial);
    AdMediation b = p.get_mediation("b", AdMediation.ServiceType.OfferWall);
    Assert.Equal("P", p.Name);
    Assert.Null(p.get_mediation("a", AdMediation.ServiceType.OfferWall));

    // Skip interval 2 allows every second ask: false, true, false, true. The fifth is skipped, and
    // the sixth would pass the skip but the global cap of 2 per 60 seconds is reached.
    Assert.Equal(new[] { false, true, false, true, false, false }, Enumerable.Range(0, 6).Select(i => ask(a, p.m_limiter_interstitial)).ToArray());
    Host.Run(61f);
    // After 61 seconds the cap's period is over and the skip counter carried on, so this ask is
    // allowed.
    Assert.True(ask(a, p.m_limiter_interstitial));   // the per-period cap has passed; the skip counted on

    Assert.True(ask(b, p.m_limiter_interstitial));   // past the global cap, which b ignores
    Host.Run(5f);
    // The 10-second timeout blocks at 5 seconds and allows again at 11.
    Assert.False(ask(b, p.m_limiter_interstitial));
    Host.Run(6f);
    Assert.True(ask(b, p.m_limiter_interstitial));
  }

  [Fact]
  public void Mediation_tries_providers_by_priority_and_passes_over_those_without_an_SDK() {
    AdMediation m = AdSystemProfileParserJSON.parse("{\"P\":[{\"Mediation\":{\"ServiceType\":\"Banner\",\"PlacementAlias\":\"x\",\"Providers\":"
      + "{\"D\":{\"Priority\":1},\"B\":{\"Priority\":2},\"A\":{\"Priority\":3},\"C\":{\"Priority\":2}}}}]}").get_mediation("x", AdMediation.ServiceType.Banner);
    // Higher priority comes first: A with 3, then B or C, which tie at 2 in no fixed order, then
    // D, then null.
    Assert.Equal("A", m.get_first_provider().m_provider);
    Assert.Contains(m.get_next_provider().m_provider, new[] { "B", "C" });
    Assert.Equal("D", m.get_next_provider().m_provider);
    Assert.Null(m.get_next_provider());

    TestSupport.SetStatic(typeof(MoPubAdapter), "s_instance", null);
    MoPubAdapter.set_mopub_interstitial_override("interstitial");   // before the adapter has started
    MoPubAdapter.set_mopub_banner_override("banner");
    Application.internetReachability = NetworkReachability.NotReachable;   // MoPub's banner needs a connection
    start("China");
    Assert.Equal(0, device_calls("GCMoPubAndroid.instance.banner_enable"));
    Assert.Equal(1, device_calls("GCAdMobAndroid.instance.banner_enable"));
  }

  [Fact]
  public void Quit_shows_the_exit_interstitial_then_quits() {
    start("China");
    AdSystem.quit_game();
    Assert.Equal(1, device_calls("GCMoPubAndroid.instance.request_interstitial"));
    // At 3 seconds the game has not quit yet; by 5 it has.
    Program.Run("wait 3");
    Assert.False(Host.QuitRequested);
    Program.Run("wait 2");
    Assert.True(Host.QuitRequested);
  }

  [Fact]
  public void Tapjoy_video_points_pay_a_video_reward_and_an_unreadable_reward_pays_nothing() {
    start("China");
    int coins = GameState.player_coins;
    Program.Run("native AdSystem rewardGranted {\"REWARD_AMOUNT\":\"many\"}");
    // A reward amount that is not a number leaves the coins unchanged.
    Assert.Equal(coins, GameState.player_coins);

    TapjoyAdapter tapjoy = AdSystemConfig.AdSDKs.OfType<TapjoyAdapter>().Single();
    tapjoy.shutdown();   // started again, it hears each spend once
    tapjoy.initialize("AdSystem");
    int completed = 0;
    TapjoyAdapter.OnVideoCompletedEvent += (provider, points) => completed++;
    ((IInterstitial) tapjoy).show("video");
    TapjoyPlugin.tapPoints = 10;
    TapjoyPlugin.GetTapPoints();
    Host.Run(0.2f);
    // Ten video points pay a 6-coin video reward and raise one completion event.
    Assert.Equal(coins + 6, GameState.player_coins);
    Assert.Equal(1, completed);
  }

  [Fact]
  public void Amazon_store_gets_its_ad_profile_and_its_billing() {
    m_folder = Path.Combine(Path.GetTempPath(), "h8-amazon-" + Guid.NewGuid().ToString("N"));
    Directory.CreateDirectory(m_folder);
    // A copy of the app ID file with the platform name replaced is put first in the resource
    // folders, so it is loaded before the default one.
    File.WriteAllText(Path.Combine(m_folder, "AppIDs.json"), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "AppIDs.json")).Replace("\"Android\"", "\"Amazon\""));
    Resources.Folders.Insert(0, m_folder);
    AmazonIAP.purchaseAnswer = sku => NativeSide.answer(NativeSide.manager<AmazonIAPManager>("AmazonIAPManager"), "purchaseSuccessful",
      JsonSerializer.Serialize(new AmazonReceipt { sku = sku, type = "CONSUMABLE", token = "t" }));
    start("China");
    int coins = GameState.player_coins;
    Assert.Equal(1, device_calls("GCAdMobAndroid.instance.banner_enable"));
    Program.Run("tap FreeCoinsButton");
    Assert.Contains(SdkCalls.All, c => c.Method == "ShowOffers");
    Program.Run("native TapjoyPlugin ViewClosed OFFERWALL");

    Program.Run("tap CoinShopButton");
    Program.Run("tap BuyCoins4");
    run_until(() => GameState.player_coins != coins);
    // The fourth coin pack pays 2500 through the Amazon billing answer.
    Assert.Equal(coins + 2500, GameState.player_coins);

    AdSystemForWorldTour.set_ads_disabled(true);
    Assert.Equal(1, device_calls("GCAdMobAndroid.instance.banner_disable"));
    // Ads are enabled again so later steps see the default.
    AdSystemForWorldTour.set_ads_disabled(false);
  }

  [Fact]
  public void Receipt_status_decides_validity_and_an_invalid_receipt_refuses_an_enforced_purchase() {
    CryptoUtilities.EncryptKey = "test-key";
    serve();
    start("China");
    int coins = GameState.player_coins;
    // Receipt checks are forced on through a private field, so a failed check refuses the
    // purchase.
    typeof(IAPManager).GetField("m_enforce_receipt_validation", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(IAPManager.Instance, true);
    var codes = new System.Collections.Generic.List<IAPReceiptValidator.VerificationCodes>();
    ((IIAPPlatform) typeof(IAPManager).GetField("m_iap_platform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(IAPManager.Instance)).on_purchase_complete_event += v => codes.Add(v.ServerCode);
    pay_google();
    Program.Run("tap CoinShopButton");
    // This status is set before the first purchase, which then ends cancelled.
    m_status = 42001;
    Program.Run("tap BuyCoins1");
    run_until(() => !IAPManager.Instance.PurchaseInProgress);
    Program.Run("wait 1");
    Assert.Equal("Purchase Cancelled", TestSupport.Popup("m_text_object"));

    m_status = 0;
    Program.Run("tap BuyCoins1");
    run_until(() => GameState.player_coins != coins);
    // The server now echoes a code different from the one sent.
    m_code = "tampered";
    Program.Run("tap BuyCoins1");
    run_until(() => GameState.player_coins != coins + 100);
    // Both purchases after the cancelled one are credited, 100 each, and the two checks reported
    // Validated and then ServerError.
    Assert.Equal(coins + 200, GameState.player_coins);
    Assert.Equal(new[] { IAPReceiptValidator.VerificationCodes.Validated, IAPReceiptValidator.VerificationCodes.ServerError }, codes);
  }

  [Fact]
  public void A_purchase_refused_at_start_fails_at_once_and_a_sku_missing_from_the_inventory_still_completes() {
    start("China");
    int coins = GameState.player_coins;
    GoogleIAB.purchaseAnswer = sku => { };   // the store never answers
    Program.Run("tap CoinShopButton");
    Program.Run("tap BuyCoins1");
    // While the first purchase waits for an answer, a second purchase fails at once.
    ITransactionInfo refused = IAPManager.Instance.get_offer_by_name("Tier_5_Coins").purchase(null);
    Assert.Equal(TransactionResult.Failed, refused.Status);
    Assert.True(IAPManager.Instance.PurchaseInProgress);

    Program.Run("native GoogleIABManager purchaseFailed timeout");
    // The inventory lists no skus, yet the purchase that follows still completes and pays 100.
    Program.Run("native GoogleIABManager queryInventorySucceeded {\"purchases\":[],\"skus\":[]}");
    pay_google();
    Program.Run("tap BuyCoins1");
    run_until(() => GameState.player_coins != coins);
    Assert.Equal(coins + 100, GameState.player_coins);
  }
}
