using System;
using System.Collections;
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

  public ShopAndAdsTests() {
    PlayerPrefs.FilePath = null;
    SdkCalls.Reset();
    AndroidJavaObject.Calls.Clear();
    foreach (Type t in new[] { typeof(AdSystemCore), typeof(IncentivizedRewards), typeof(TapjoyAdapter) }) {
      foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)) {
        if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.Name.Contains("QuitOnInterstitial")) {
          f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }
      }
    }
    TestSupport.SetStatic(typeof(AdSystem), "m_last_interstitial_time", -1f);
    TestSupport.SetStatic(typeof(AppIDs), "s_instance", null);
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
  }

  /// <summary>A player who installed two days ago, on the given level.</summary>
  private static void start(string level) {
    TimeUtility.save_date_with_key("install_time", DateTime.Now.AddDays(-2));
    TimeUtility.save_date_with_key("update_time", DateTime.Now.AddDays(-2));
    Levels.Start(level);
    Host.Run(1f);
  }

  /// <summary>Runs frames (letting real time pass for the network) until the condition holds.</summary>
  private static void run_until(Func<bool> done) {
    for (int i = 0; i < 400 && !done(); i++) {
      Host.Frame();
      Thread.Sleep(5);
    }
  }

  /// <summary>The receipt-check server's stand-in: refuses every call, or answers with the code it was sent and the given status.</summary>
  private void serve(int status = -1, string code = null) {
    m_server = new HttpListener();
    int port = 20000 + new System.Random().Next(20000);
    m_server.Prefixes.Add("http://127.0.0.1:" + port + "/");
    m_server.Start();
    GCServerCall.DefaultBaseUrl = "http://127.0.0.1:" + port + "/";
    m_server.BeginGetContext(answer, new object[] { status, code });
  }
  private void answer(IAsyncResult r) {
    HttpListenerContext c = m_server.EndGetContext(r);
    var args = (object[]) r.AsyncState;
    m_received = c.Request.RawUrl + " " + WebUtility.UrlDecode(new StreamReader(c.Request.InputStream).ReadToEnd());
    if ((int) args[0] < 0) {
      c.Response.StatusCode = 403;
    } else {
      string sent = JsonDocument.Parse(m_received.Substring(m_received.IndexOf("data=") + 5)).RootElement.GetProperty("verify").GetProperty("code").GetString();
      byte[] body = Encoding.UTF8.GetBytes("{\"success\":true,\"data\":{\"verify\":{\"code\":\"" + (args[1] ?? sent) + "\",\"status\":" + args[0] + "}}}");
      c.Response.OutputStream.Write(body, 0, body.Length);
    }
    c.Response.Close();
  }

  private static void pay_google() {
    GoogleIAB.purchaseAnswer = sku => NativeSide.answer(NativeSide.manager<GoogleIABManager>("GoogleIABManager"), "purchaseSucceeded",
      JsonSerializer.Serialize(new GooglePurchase { productId = sku, orderId = "1", purchaseToken = "token" }));
  }

  private static string popup(string field) {
    return ((TextMesh) typeof(PopupMessage).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PopupMessage.get_instance())).text;
  }

  private static int device_calls(string what) { return AndroidJavaObject.Calls.Count(c => c.Contains(what)); }

  [Fact]
  public void G13_coin_pack_is_cancelled_by_the_store_and_credited_once_paid_after_the_receipt_check() {
    serve();
    start("China");
    int coins = GameState.player_coins;
    Program.Run("tap OpenCoinShop");
    Program.Run("tap BuyCoins1");
    Program.Run("wait 1");
    Assert.Equal("Purchase Cancelled", popup("m_text_object"));
    Assert.Equal(coins, GameState.player_coins);
    Assert.False(IAPManager.Instance.PurchaseInProgress);

    pay_google();
    Program.Run("tap BuyCoins2");
    run_until(() => GameState.player_coins != coins);

    Assert.Equal(coins + 500, GameState.player_coins);
    Assert.Equal("+500\nCoins!", popup("m_coin_gain_text_object"));
    Assert.StartsWith("/store.php ", m_received);
    Assert.Contains("\"product_id\":\"tier_5_coins\"", m_received);
    Assert.Empty(GoogleIAB.ownedPurchases);
  }

  [Fact]
  public void G14_unlock_item_bought_is_granted_and_cannot_be_bought_again() {
    start("Europe");
    pay_google();
    Program.Run("native IABAndroidManager purchase_product Luggage");
    run_until(() => PlayerPrefs.GetInt("obtained_luggage", 0) == 1);

    Assert.Equal(1, GameState.machine_unlocking_manager_script.obtainedLuggage);
    Assert.Equal("Received\nLuggage!", popup("m_text_object"));
    Assert.False(IAPManager.Instance.get_offer_by_name("Luggage").available_for_purchase());
  }

  [Fact]
  public void G15_free_coins_asks_for_the_rewarded_ad_and_rewards_credit_coins() {
    start("China");
    int coins = GameState.player_coins;
    Program.Run("tap FreeCoins");
    Assert.Equal(1, device_calls("GCFyberAndroid.instance.show_interstitial"));

    Program.Run("native AdSystem rewardGranted {\"REWARD_AMOUNT\":\"10\",\"PROVIDER_NAME\":\"Fyber\"}");
    Assert.Equal(coins + 6, GameState.player_coins);
    Assert.Equal("+6\nCoins!", popup("m_coin_gain_text_object"));

    TapjoyPlugin.tapPoints = 25;
    Program.Run("native TapjoyPlugin ViewClosed OFFERWALL");
    Program.Run("wait 16");
    Assert.Equal(coins + 31, GameState.player_coins);
    Assert.Equal(0, TapjoyPlugin.tapPoints);
  }

  [Fact]
  public void G16_banner_from_the_profile_and_launch_interstitial_through_its_timers_with_fallback() {
    PlayerPrefs.SetInt("Sessions:num_played", 5);
    start("China");
    Assert.Equal(1, device_calls("GCMoPubAndroid.instance.banner_enable"));
    Assert.Equal(1, device_calls("GCMoPubAndroid.instance.banner_show"));
    Program.Run("native AdSystem failedToLoadBanner MoPub");
    Assert.Equal(1, device_calls("GCAdMobAndroid.instance.banner_enable"));

    Program.Run("wait 30");
    Program.Run("pause");
    TimeUtility.save_date_with_key("logoff_time", DateTime.Now.AddMinutes(-10));
    Program.Run("resume");
    Assert.Equal(1, device_calls("GCChartboostAndroid.instance.request_interstitial"));
    Assert.True(AdSystem.is_interstitial_active());
    Program.Run("native AdSystem failedToLoadInterstitial Chartboost: default");
    Assert.Equal(1, device_calls("GCMoPubAndroid.instance.request_interstitial"));

    Program.Run("wait 5");
    Assert.False(AdSystem.show_interstitial("default"));   // the 90-second cooldown
  }

  [Fact]
  public void G22_legacy_tapjoy_and_cross_promotion_totals_become_coins_once() {
    TapjoyAndroid.tapPoints = 40;
    start("China");
    int coins = GameState.player_coins;
    Program.Run("wait 4");
    Assert.Equal(coins + 40, GameState.player_coins);
    Assert.Equal("+40 Coins!", popup("m_coin_gain_text_object"));

    Program.Run("pause");
    Program.Run("resume");
    Program.Run("wait 4");
    Program.Run("native CrossPromoManager points_from_server 30");
    Program.Run("native CrossPromoManager points_from_server 30");
    Assert.Equal(coins + 70, GameState.player_coins);
    Assert.Equal(40, PlayerPrefs.GetInt("China_tj_points_rec"));
    Assert.Equal(30, PlayerPrefs.GetInt("China_cp_points_rec"));
  }
}
