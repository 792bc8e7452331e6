/*
 * Loads the selection screen at chosen screen sizes and checks three services started there: the
 * layout resizer, the analytics session and cross promotion. start sets the screen size before
 * loading, so the resizer sees the size on its first frame, and Dispose puts back 480 by 800 for
 * later tests.
 */
using System;
using System.Linq;
using System.Reflection;
using SdkStandIns;
using UnityEngine;
using Xunit;

/// <summary>P1-P3: Assembly-CSharp's layout fit, Flurry session and cross promotion, on the selection screen that holds them.</summary>
public class PartOneTests : IDisposable {
  /// <summary>
  /// Screen size is static, so each test ends by restoring the size the other tests expect.
  /// </summary>
  public void Dispose() {
    Screen.width = 480;
    Screen.height = 800;
  }

  private static void start(int width, int height) {
    Screen.width = width;
    Screen.height = height;
    PlayerPrefs.FilePath = null;
    PlayerPrefs.SetInt("China_not_a_fresh_install", 1);
    PlayerPrefs.SetInt("China_total_coins", 100);
    Levels.Start("GameSelection");
  }

  [Fact]
  public void Resize_fits_the_listed_objects_after_their_delay_and_remove_ads_applies_its_own_list() {
    start(480, 854);
    Transform map = GameObject.Find("Map").transform;

    // The fit waits: scale is still 1 at load and becomes 0.95, with y = 2, only after a second.
    Assert.Equal(1f, map.localScale.x, 3);
    Program.Run("wait 1");
    Assert.Equal(0.95f, map.localScale.x, 3);
    Assert.Equal(2f, map.localPosition.y, 3);

    GameObject.Find("AndroidResizeManager").GetComponent<AndroidResizeManager>().remove_ads();
    // Removing ads applies its own list, which moves the map to y = 1.7.
    Assert.Equal(1.7f, map.localPosition.y, 3);
  }

  [Theory]
  [InlineData(320, 480, "HTCLegend_320x480")]
  [InlineData(480, 800, "NexusOne_480x800")]
  [InlineData(720, 1280, "Droid_480x854")]
  [InlineData(600, 1024, "TegraTablet_600x1024")]
  [InlineData(800, 1280, "Xoom_800x1280")]
  [InlineData(768, 1024, "NexusOne_480x800")]
  public void Resize_matches_the_screens_aspect_ratio(int width, int height, string ratio) {
    start(width, height);
    var manager = GameObject.Find("AndroidResizeManager").GetComponent<AndroidResizeManager>();

    // The chosen ratio is a private field, read by reflection.
    object picked = typeof(AndroidResizeManager).GetField("m_ratio", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
    Assert.Equal(ratio, picked.ToString());
  }

  [Fact]
  public void Flurry_starts_its_session_on_start_and_resume_and_ends_it_on_pause() {
    SdkCalls.Reset();
    start(480, 800);
    Program.Run("pause");
    Program.Run("resume");

    string[] flurry = SdkCalls.All.Where(c => c.Sdk == "FlurryAndroid").Select(c => c.Method).ToArray();
    // Start opens a session, pause ends it and resume opens a new one, in that order.
    Assert.Equal(new[] { "onStartSession", "onEndSession", "onStartSession" }, flurry);
  }

  [Fact]
  public void Cross_promotion_starts_on_the_device_and_its_points_become_coins_once() {
    AndroidJavaObject.Calls.Clear();
    start(480, 800);

    Assert.Contains(AndroidJavaObject.Calls, c => c.StartsWith("com.dalratec.crosspromo.CrossPromoManager.createInstance("));
    Assert.Contains("com.dalratec.crosspromo.CrossPromoManager.getInstance()", AndroidJavaObject.Calls);

    Program.Run("native CrossPromoManager points_from_server 50");
    // The same total arrives twice but is paid once, so 100 coins become 150 and the coin label
    // follows.
    Program.Run("native CrossPromoManager points_from_server 50");

    Assert.Equal(150, PlayerPrefs.GetInt("China_total_coins"));
    Assert.Equal("150", GameObject.Find("GameSelectionGUI").GetComponent<GameSelectionGUIBehavior>().coinsTextAmount.text);
  }

}
