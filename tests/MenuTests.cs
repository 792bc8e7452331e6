/*
 * Drives whole scenes through scripted taps, waits and native messages, then reads the player
 * prefs, the static game state and the on-screen text that result. It covers prize collections and
 * their tiers, unlocking machines with items, the options menu, the tutorial tip, the more-games
 * page and quitting. Most tests enter through start, which resets the shared statics, marks the
 * install as not fresh and writes the prefs a case needs before loading a level. Tests that must
 * be inside a machine use play, which walks in from the selection screen. The later facts pin the
 * counting rules behind those screens.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>G11, G12, G17-G20: collections, unlocking, options, tutorial tips, more games and quitting; then the rules they rest on.</summary>
public class MenuTests {
  /// <summary>
  /// Collection bonus choice, bonus values and the machine lock are static and outlive a test, so
  /// each test clears them before anything loads.
  /// </summary>
  public MenuTests() {
    TestSupport.SetStatic(typeof(CollectionBonus), "m_did_choose_bonus_system", false);
    CollectionBonus.use_new_bonus_values = false;
    GameState.m_machine_is_locked = false;
  }

  /// <summary>A player who has been in China before (so the selection screen stays up), with the given prefs.</summary>
  private static void start(string level, params (string key, object value)[] prefs) {
    // Clears the prefs file path and the recorded SDK calls, and drops the input singleton and the
    // quit-on-interstitial flag, so earlier tests leave nothing behind.
    PlayerPrefs.FilePath = null;
    SdkStandIns.SdkCalls.Reset();
    TestSupport.SetStatic(typeof(InputManager), "s_instance", null);
    TestSupport.SetStatic(typeof(AdSystemCore), "<QuitOnInterstitial>k__BackingField", false);
    GameState.general_popup_open = GameState.specific_popup_open = false;
    PlayerPrefs.SetInt("China_not_a_fresh_install", 1);
    // The given prefs are written after the fresh-install flag and before the level loads, so the
    // level reads them from its first frame.
    TestSupport.SetPrefs(prefs);
    Levels.Start(level);
  }
  /// <summary>
  /// A name counts as shown only while an active object with it exists, because GameObject.Find
  /// returns null for objects that are missing or inactive.
  /// </summary>
  private static bool shown(string name) { return GameObject.Find(name) != null; }

  /// <summary>
  /// Throws when the object is not found, so an assertion on a missing label fails with an
  /// exception, not a wrong string.
  /// </summary>
  private static string text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

  [Fact]
  public void G11_a_prize_raises_its_count_a_full_set_its_tier_and_the_collections_screen_sells_it_and_explains_a_lock() {
    // Members 0 to 2 of set 0 are already held, so the prize spawned below, member 3, is the last
    // one missing.
    start("China", ("China_collectable00", 2), ("China_collectable01", 1), ("China_collectable02", 1));
    Program.Run("wait 2");
    GameState.collections_manager_script.spawn_specific_trinket(new Vector2(0, 3));
    // The newly spawned prize is the last entry of the play-area list.
    var prize = (GameObject) GameState.collections_manager_script.a_obj_trinkets_in_play_area[GameState.collections_manager_script.a_obj_trinkets_in_play_area.length - 1];
    // Placing the prize at this point leads to it being counted within the following 1.5 seconds,
    // as the asserts show.
    prize.transform.position = new Vector3(0f, 0f, -2.9f);
    Program.Run("wait 1.5");

    // Counts 2, 1, 1 and 1 give every member at least one, so the set reaches tier 1, its bonus
    // pref becomes 1 and the drop modifier reads 5.
    Assert.Equal(1, PlayerPrefs.GetInt("China_collectable03"));
    Assert.Equal("Tier 1 of 6 unlocked!", text("TierUnlockedText"));
    Assert.Equal(1, PlayerPrefs.GetInt("rabbits_cbonus"));
    Assert.Equal(5, CollectionBonus.Get_Current_Drop_Frequency_Modifier());

    Program.Run("wait 5");
    Program.Run("tap PrizesButton");
    // Member 3 is held only once, so selling it takes the set below tier 1, and the warning that
    // selling locks the bonus appears.
    Program.Run("tap RabbitsCount3");
    Assert.Equal("Sell 1 Rabbit for 5 Coins.", text("TradeMessageText"));
    Assert.True(shown("SellingWillLockText"));
    int coins = GameState.player_coins;
    Program.Run("tap SellButton");
    Assert.Equal(coins + 5, GameState.player_coins);
    Assert.Equal(0, PlayerPrefs.GetInt("China_collectable03"));
    // After the sale member 3 is back to 0 and the set's tier falls to 0.
    Assert.Equal(0, PlayerPrefs.GetInt("rabbits_cbonus"));

    Program.Run("tap Lock_Fans");
    Assert.StartsWith("Get the Prizes that fall off", text("BonusMessageText"));
  }

  [Fact]
  public void G12_items_unlock_Japan_on_the_selection_screen_and_the_item_popups_open() {
    // Migration grants: a finished upgrade set gives the ticket, level 50 in China the passport.
    start("GameSelection", ("obtained_luggage", 1), ("China_collectable90", 1), ("China_collectable91", 1), ("China_collectable92", 2),
      ("China_collectable93", 1), ("China_current_xp", 10000000));
    // Opening the Japan icon runs the item grants before the lock state is read.
    Program.Run("tap JapanMapIcon");

    Assert.Equal(1, PlayerPrefs.GetInt("obtained_ticket"));
    Assert.Equal(1, PlayerPrefs.GetInt("obtained_passport"));
    Assert.False(GameState.m_machine_is_locked);
    Assert.True(shown("JapanPlayButton") && shown("JapanUnlockedMap"));

    Program.Run("tap EuropeMapIcon");
    Assert.True(GameState.m_machine_is_locked);
    // None of Europe's backpack is owned yet, so its counter reads 0/1 and its popup offers a
    // purchase button.
    Assert.Equal("0/1", GameObject.Find("BackpackStatsText").GetComponent<TextMesh>().text);
    Program.Run("tap BackpackButton");
    Assert.True(GameState.specific_popup_open);
    Assert.True(shown("Backpack_Purchase_Button") && !shown("Passport_Purchase_Button"));
    Program.Run("tap Backpack_Purchase_Button");   // billing answers unpaid
    Program.Run("wait 1");
    Assert.Contains(SdkStandIns.SdkCalls.All, c => c.Method == "purchaseProduct");
    Assert.Equal("Purchase Cancelled", TestSupport.Popup("m_text_object"));
    Program.Run("tap PopupCloseButton");
    Program.Run("tap PassportButton");
    // The passport was granted above, so its popup shows the item with no purchase button.
    Assert.True(shown("PassportObjects") && !shown("Passport_Purchase_Button"));
  }

  /// <summary>From the selection screen into a machine, as a player goes (the machine's kept objects come from the selection screen).</summary>
  private static void play(string game, params (string key, object value)[] prefs) {
    start("GameSelection", prefs);
    Program.Run("tap " + game + "MapIcon");
    // A locked machine offers its lock icon in place of the play button, and both lead into the
    // machine after the welcome screen.
    Program.Run("tap " + game + (GameState.m_machine_is_locked ? "LockIcon" : "PlayButton"));
    Program.Run("wait 3");
    Program.Run("tap WelcomeContinueButton");
  }

  [Fact]
  public void G12_the_last_item_unlocks_Japan_and_a_locked_machine_shows_the_unlock_popups() {
    // Ticket and passport are already owned, so collecting the luggage completes the items for
    // Japan.
    play("China", ("obtained_ticket", 1), ("obtained_passport", 1));
    // Set 9, member 0 spawns as the luggage object found on the next line.
    GameState.collections_manager_script.spawn_specific_trinket(new Vector2(9, 0));
    GameObject.Find("Luggage(Clone)").transform.position = new Vector3(0f, 0f, -2.9f);
    Program.Run("wait 1");
    Assert.Equal(1, PlayerPrefs.GetInt("obtained_luggage"));
    Assert.True(shown("MachineUnlockedPopup"));

    Program.Run("tap MenuButton");
    Program.Run("tap ChangeGameButton");
    Program.Run("wait 2");
    Program.Run("tap JapanMapIcon");
    Assert.False(GameState.m_machine_is_locked);
    Program.Run("tap EuropeMapIcon");
    // Europe is still locked, so it is entered through the lock icon, and the floor button then
    // opens the unlock popup that lists what is missing.
    Program.Run("tap EuropeLockIcon");
    Program.Run("wait 3");
    Program.Run("tap WelcomeContinueButton");
    Assert.Equal("Europe", Application.loadedLevelName);
    Program.Run("tap floor_button");
    Assert.True(GameState.general_popup_open);
    // Only the passport carries over to Europe, so luggage reads 0/1 and passport 1/1.
    Assert.Equal("0/1", text("UnlockLuggageAmount"));
    Assert.Equal("1/1", text("UnlockPassportAmount"));
    Program.Run("tap UnlockBackpackButton");
    Assert.True(shown("BackpackObjects") && shown("Backpack_Purchase_Button"));
    Program.Run("tap PopupCloseButton");
    Program.Run("tap UnlockOkButton");
    // Closing the item popup and then confirming must clear the unlock popup and both popup flags
    // together.
    Assert.False(shown("UnlockGeneralPopup") || GameState.general_popup_open || GameState.specific_popup_open);
  }

  [Fact]
  public void G12_the_collections_unlock_page_lists_the_items_to_fly_shows_an_owned_one_and_buys_a_missing_one() {
    // Only the luggage is owned, so the unlock page shows it as owned and keeps the ticket
    // purchasable.
    play("China", ("obtained_luggage", 1));
    Program.Run("tap PrizesButton");
    Program.Run("tap Airplane");
    Assert.Equal("To Fly to Japan,\nyou must collect these items:", text("TradeMessageText"));
    Program.Run("tap SmallLuggage");
    Assert.Equal("You own this item!", text("HowToGetItemText"));
    Assert.False(shown("BuyNowButton") || shown("SmallTicket"));

    Program.Run("tap TicketItem");
    Assert.True(shown("TicketDisplay"));
    Assert.Equal("Ticket\nto Japan", text("ItemNameText"));
    Program.Run("tap BuyNowButton");
    Program.Run("wait 1");
    // The purchase request gets no paying answer, so it ends in the cancelled popup.
    Assert.Equal("Purchase Cancelled", TestSupport.Popup("m_text_object"));
  }

  [Fact]
  public void G17_options_turn_the_sound_off_and_change_game_back_to_the_selection_screen_with_the_coins_saved() {
    play("China");
    Program.Run("tap MenuButton");
    Program.Run("tap SoundButton");
    // Each tap flips the label, the saved pref and the audio source volume together.
    Assert.Equal("OFF", text("SoundButton"));
    Assert.Equal(0, PlayerPrefs.GetInt("sound_onoff"));
    Assert.Equal(0f, GameState.sound_script.AUDIO_SOURCE.volume);
    Program.Run("tap SoundButton");
    Assert.Equal("ON", text("SoundButton"));
    Assert.Equal(1, PlayerPrefs.GetInt("sound_onoff"));
    // Pressed, then released off the button over nothing: the sound toggles once
    Vector3 press = GameObject.Find("UI Camera").GetComponent<Camera>().WorldToScreenPoint(GameObject.Find("SoundButton").collider.bounds.center);
    // The two queued touches are one press on the button's screen point and a release far from it
    // at (1, 799).
    Input.QueueTouches(new Touch { fingerId = 0, position = new Vector2(press.x, press.y), phase = TouchPhase.Began });
    Input.QueueTouches(new Touch { fingerId = 0, position = new Vector2(1f, 799f), phase = TouchPhase.Ended });
    Program.Run("wait 0.1");
    Assert.Equal("OFF", text("SoundButton"));

    // Coins set here must be written to the China total when the game is left.
    GameState.player_coins = 77;
    Program.Run("tap ChangeGameButton");
    Program.Run("wait 2");
    Assert.Equal("GameSelection", Application.loadedLevelName);
    Assert.Equal(77, PlayerPrefs.GetInt("China_total_coins"));
    Assert.Equal(0, GameState.sound_is_on);
  }

  [Fact]
  public void G18_the_coin_attack_tip_pauses_the_game_until_a_touch() {
    // Zeroing this static before the level loads is part of the setup under which the tip shows
    // after one second.
    TestSupport.SetStatic(typeof(TutorialPopup), "pauseStart", 0f);
    play("China", ("China_current_xp", 100));
    // Four gold coins moved to the collecting point, at XP 100, are what bring up the coin-attack
    // tip.
    for (int i = 0; i < 4; i++) {
      Program.Run("move Coin_Gold(Clone) 0 0 -2.9");
    }
    Program.Run("wait 1");
    Assert.True(shown("CoinAttackPrompt"));
    // The tip stops time at scale 0, records that it was shown, and only a tap on its circle
    // restores scale 1.
    Assert.Equal(0f, Time.timeScale);
    Assert.Equal(1, PlayerPrefs.GetInt("got_coin-attack_once"));

    Program.Run("tap CoinAttackPromptCircle");
    Assert.Equal(1f, Time.timeScale);
    Assert.False(shown("CoinAttackPrompt"));
  }

  [Fact]
  public void G19_more_games_open_the_store_terms_and_privacy_their_pages_and_a_Facebook_like_pays_10_coins_on_return() {
    TimeUtility.install_datetime_string = string.Empty;
    play("China", ("install_time", DateTime.Now.AddDays(-10).ToBinary().ToString()));
    Program.Run("tap MoreGamesButton");
    // More games first brings up an interstitial, so the native dismissal must arrive before the
    // page's buttons respond.
    Program.Run("native AdSystem dismissedInterstitial Chartboost");
    Program.Run("tap MoreGamesApp1");
    Assert.EndsWith("OpenMarket(" + URLData.CoinDozerMarketplaceURL + ", 0)", AndroidJavaObject.Calls.Last());
    Assert.StartsWith("com.example.", URLData.CoinDozerMarketplaceURL);

    Program.Run("tap MoreGamesBackButton");
    Program.Run("tap MenuButton");
    Program.Run("tap TermsOfServiceButton");
    Program.Run("tap PrivacyPolicyButton");
    // The last two opened URLs are checked in order, terms first and then privacy.
    Assert.Equal(new[] { "https://example.com/terms", "https://example.com/privacy" }, Application.OpenedURLs.Skip(Application.OpenedURLs.Count - 2));

    int coins = GameState.player_coins;
    Program.Run("tap FacebookButton");
    Program.Run("pause");
    // The like's reward is paid on the pause and resume that follow it, after which the pref reads
    // -1.
    Program.Run("resume");
    Assert.Equal(coins + 10, GameState.player_coins);
    Assert.Equal(-1, PlayerPrefs.GetInt("liked_on_facebook"));
  }

  [Fact]
  public void G20_the_Back_key_in_a_machine_opens_the_quit_screen_that_quits_on_yes() {
    play("China");
    Program.Run("key Escape");
    // The quit screen is reached by moving the UI camera to x = -20.
    Assert.Equal(-20f, MachineUICameraX());
    Program.Run("tap QuitYesButton");
    // Quitting follows the yes tap only after a delay, so the test waits 5 seconds before
    // checking.
    Program.Run("wait 5");
    Assert.True(Host.QuitRequested);
  }
  private static float MachineUICameraX() { return GameObject.Find("UI Camera").transform.position.x; }

  [Fact]
  public void G20_the_Back_key_on_the_selection_screen_opens_the_exit_prompt_that_quits_on_confirm() {
    start("GameSelection");
    Program.Run("key Escape");
    Program.Run("wait 1");

    Assert.True(GameObject.Find("ExitPrompt").GetComponent<ExitPrompt>().is_visible());
    // While the exit prompt is up, the input blocker's collider is enabled to catch touches.
    Assert.True(GameObject.Find("InputBlocker").collider.enabled);
    Program.Run("tap ExitConfirmButton");
    // Confirming first asks for an interstitial; the quit comes after the wait, not at once.
    Assert.EndsWith("GCMoPubAndroid.instance.request_interstitial(False)", AndroidJavaObject.Calls.Last());
    Assert.False(Host.QuitRequested);
    Program.Run("wait 5");
    Assert.True(Host.QuitRequested);
  }

  // The rules these jobs rest on.

  [Fact]
  public void A_tier_is_the_lowest_prize_count_up_to_6_selling_a_spare_prize_keeps_it_and_a_prize_not_held_sells_for_nothing() {
    // Counts 7, 9, 7 and 8: the lowest is 7, capped at 6, so the set is already at tier 6 before
    // anything is sold.
    start("China", ("China_collectable00", 7), ("China_collectable01", 9), ("China_collectable02", 7), ("China_collectable03", 8));
    Program.Run("wait 2");
    Program.Run("tap PrizesButton");
    // Member 1 goes from 9 to 8, still above the cap, so no lock warning shows and the tier stays
    // 6 with modifier 12.
    Program.Run("tap RabbitsCount1");
    Assert.False(shown("SellingWillLockText"));
    int coins = GameState.player_coins;
    Program.Run("tap SellButton");
    Assert.Equal(coins + 5, GameState.player_coins);
    Assert.Equal(6, PlayerPrefs.GetInt("rabbits_cbonus"));
    Assert.Equal(12, CollectionBonus.Get_Current_Drop_Frequency_Modifier());

    Program.Run("wait 5");
    // No lantern (set 2, member 0) is held, so the sale pays nothing and the coins stay at their
    // earlier total plus 5.
    Program.Run("tap LanternsCount0");
    Program.Run("tap SellButton");
    Assert.Equal(coins + 5, GameState.player_coins);
    Assert.Equal(0, PlayerPrefs.GetInt("China_collectable20"));
  }

  [Fact]
  public void A_raised_tier_that_raises_the_side_save_bonus_resets_its_chance_to_the_new_guarantee() {
    // Fans is set 4; members 0 to 2 are held, so adding member 3 raises it to tier 1 under the
    // weaker bonus values.
    start("China", ("use_new_weaker_cbonuses", 1), ("China_collectable40", 1), ("China_collectable41", 1), ("China_collectable42", 1));
    Program.Run("wait 2");
    GameState.collections_manager_script.Add_To_Collection(4, 3);
    // The pause writes the state out, so the saved chance is read afterwards.
    Program.Run("pause");

    Assert.Equal(1, PlayerPrefs.GetInt("fans_cbonus"));
    Assert.Equal(15, PlayerPrefs.GetInt("China_save_special_coin_chance"));
  }

  [Fact]
  public void A_bad_saved_prize_is_skipped_and_the_good_ones_still_load_and_save() {
    // Two saved prizes: the first names set 99 and the second set 2, member 1.
    start("China", ("China_trinks_saved", 2), ("China_s_trink_set0", 99), ("China_s_trink_set1", 2), ("China_s_trink_member1", 1));
    Program.Run("wait 1");
    CollectionsManager cm = GameState.collections_manager_script;

    Assert.True(cm.m_loaded_saved_trinkets);
    // The object list and the index list must stay the same length after the skipped entry.
    Assert.Equal(cm.a_obj_trinkets_in_play_area.length, cm.a_indices_trinkets_in_play_area.length);
    // The good entry loads as (2, 1) at the end of the list.
    Assert.Equal(new Vector2(2, 1), (Vector2) cm.a_indices_trinkets_in_play_area[cm.a_indices_trinkets_in_play_area.length - 1]);
    cm.Save_Trinkets_In_Game();
    // Saving writes one entry per prize object in play, so the bad entry is not written back.
    Assert.Equal(cm.a_obj_trinkets_in_play_area.length, PlayerPrefs.GetInt("China_trinks_saved"));
  }

  [Fact]
  public void Europe_items_granted_on_the_selection_screen_show_in_their_own_counts_and_unlock_Europe_alone() {
    start("GameSelection", ("obtained_passport", 1));
    // Naming the selection screen as the selected game here keeps the grants below on that screen.
    GameObject.Find("PersistentGameSelected(Clone)").GetComponent<PersistentGameSelected>().game_selected = "GameSelection";
    var unlocking = Camera.main.GetComponent<MachineUnlockingManager>();
    GameSelectionGUIBehavior gui = GameObject.Find("GameSelectionGUI").GetComponent<GameSelectionGUIBehavior>();
    unlocking.ObtainBackpack();
    Assert.Equal("1/1", gui.backpack_stats_text.GetComponent<TextMesh>().text);
    Program.Run("tap EuropeMapIcon");
    // With passport and backpack, Europe is still locked until its own ticket is granted.
    Assert.True(GameState.m_machine_is_locked);

    Program.Run("tap ChinaMapIcon");
    unlocking.ObtainTicketEurope();
    Assert.Equal("1/1", gui.ticket_europe_stats_text.GetComponent<TextMesh>().text);
    Program.Run("tap EuropeMapIcon");
    Assert.False(GameState.m_machine_is_locked);
    Program.Run("tap JapanMapIcon");
    // The Europe grants do not open Japan, which stays locked.
    Assert.True(GameState.m_machine_is_locked);
  }

  [Fact]
  public void The_prize_share_counts_every_set_of_Japan_and_Europe() {
    // A share is read for each map after its icon is tapped.
    start("GameSelection", ("Japan_collectable90", 6), ("Europe_collectable83", 6));
    TextMesh share = GameObject.Find("GameSelectionGUI").GetComponent<GameSelectionGUIBehavior>().prizeCollectionTextAmount;
    Program.Run("tap JapanMapIcon");
    Assert.Equal("2.5%", share.text);
    Program.Run("tap EuropeMapIcon");
    Assert.Equal("2.7%", share.text);
  }
}
