/*
 * Drives whole levels through Levels.Start and Program.Run scripts (wait, tap, touch, move,
 * pause), then checks coins, field size, prizes, XP and saved prefs through GameState's static
 * scripts. start() models a new process over persisting prefs: it writes the given ints, resets
 * GameState flags and every static non-public PlayerProfile field, loads the level and waits one
 * second. returning() first writes the flags and a one-minute-old logoff of a player who has been
 * in the machine before. Each test captures Debug output in m_log so it can assert that no
 * exception was logged.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>G4-G10, G21: the machines as a player meets them, and the rules those jobs rest on.</summary>
public class MachineTests : IDisposable {
  private readonly StringWriter m_log = new StringWriter();

  public MachineTests() {
    // xUnit builds a new instance per test, so each test starts with an empty prefs store and its
    // own log.
    PlayerPrefs.FilePath = null;
    Debug.Out = m_log;
  }

  public void Dispose() {
    // Output goes back to the console; prefs stay as written.
    Debug.Out = Console.Out;
  }

  /// <summary>A run of the program on a level, its prefs kept from the last run (its statics are a new process's).</summary>
  private static void start(string level, params (string key, int value)[] prefs) {
    foreach (var p in prefs) {
      PlayerPrefs.SetInt(p.key, p.value);
    }
    // Statics a new process would start with: the machine lock and new-player flags and the
    // grandfathering check are reset.
    GameState.m_machine_is_locked = false;
    GameState.is_new_player = false;
    TestSupport.SetStatic(typeof(GameState), "s_regen_limit_grandfathering_checked", false);
    // Each static non-public PlayerProfile field gets a new instance of its type, except
    // m_should_use_short_session_rules, which is set to true.
    foreach (FieldInfo f in typeof(PlayerProfile).GetFields(BindingFlags.Static | BindingFlags.NonPublic)) {
      f.SetValue(null, f.Name == "m_should_use_short_session_rules" ? true : Activator.CreateInstance(f.FieldType));
    }
    Levels.Start(level);
    // One simulated second lets the level's start-up run before the test acts.
    Program.Run("wait 1");
  }
  /// <summary>A returning player: been in the machine (logged off a minute ago), with the given coins.</summary>
  private static void returning(string level, int coins, params (string key, int value)[] prefs) {
    PlayerPrefs.SetInt(level + "_not_a_fresh_install", 1);
    PlayerPrefs.SetInt("japan_machine_is_unlocked", 1);
    PlayerPrefs.SetInt("europe_machine_is_unlocked", 1);
    logoff(level, 1);
    // The coins pref is appended after the caller's prefs, so it overrides any coin count passed
    // in prefs.
    start(level, prefs.Append((level + "_total_coins", coins)).ToArray());
  }
  private static void logoff(string level, int minutes_ago) {
    DateTime t = DateTime.Now.AddMinutes(-minutes_ago);
    // The logoff time is stored as six int keys, from level_logoff_year to level_logoff_second.
    foreach (var p in new[] { ("year", t.Year), ("month", t.Month), ("day", t.Day), ("hour", t.Hour), ("minute", t.Minute), ("second", t.Second) }) {
      PlayerPrefs.SetInt(level + "_logoff_" + p.Item1, p.Item2);
    }
  }

  private static int coins() { return GameState.player_coins; }
  private static int field() { return GameState.spawner_script.Get_Total_Coins(); }
  private static int prizes() { return GameState.collections_manager_script.a_obj_trinkets_in_play_area.length; }
  /// <summary>
  /// Reads a private pan field by name, and the field must hold an int for the cast to work.
  /// </summary>
  private static int pan(string field) { return (int) typeof(Pan_Player).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameState.pan_player_script); }
  private static int bonus_count() { return pan("m_bonus_count"); }
  private static int dots() { return GameState.game_script.A_COIN_DOT_RENDERERS.Count(r => r.enabled); }
  private static string played() { return string.Join(",", GameState.sound_script.AUDIO_SOURCE.Played); }
  /// <summary>
  /// Positions of every live gold coin, box coin, special coin and prize. They are sorted by x,
  /// then z, then y, so two snapshots compare equal whatever order the lists are in. Where(g =&gt;
  /// g) drops destroyed objects through Unity's bool conversion.
  /// </summary>
  private static Vector3[] positions() {
    return new[] { GameState.spawner_script.m_gold_coins_in_game, GameState.spawner_script.m_gold_coins_using_box_in_game, GameState.spawner_script.m_special_coins_in_game,
      GameState.collections_manager_script.a_obj_trinkets_in_play_area }.SelectMany(a => a.Cast<GameObject>()).Where(g => g)
      .Select(g => g.transform.position).OrderBy(p => p.x).ThenBy(p => p.z).ThenBy(p => p.y).ToArray();
  }
  /// <summary>A special coin of the type, made by the game's spawner where a move puts it: in the front tray.</summary>
  private static void into_tray(int type) {
    // z -2.9 is the same tray spot the move commands use, and one frame lets the coin land.
    GameState.spawner_script.SpawnSpecialCoin(type, 0f, 0f, -2.9f, -90f, 0f, 0f, false, false);
    Host.Frame();
  }

  [Fact]
  public void China_starts_through_Loading_without_an_exception() {
    PlayerPrefs.SetInt("China_not_a_fresh_install", 1);
    Levels.Start("GameSelection");
    // The China play button leads through Loading into China within 2 s.
    Program.Run("tap ChinaPlayButton");
    Program.Run("wait 2");

    Assert.Equal("China", Application.loadedLevelName);
    Assert.DoesNotContain("Exception", m_log.ToString());
    Assert.Equal(45, field());
  }

  [Theory]
  [InlineData("China", 50, 45, 2, 1)]
  [InlineData("Japan", 75, 42, 4, 2)]
  [InlineData("Europe", 75, 42, 4, 2)]
  public void G4_a_first_visit_gets_starting_coins_a_new_field_and_the_dressing_and_the_next_run_restores_them(string level, int starting, int gold, int specials, int dressing_prizes) {
    PlayerPrefs.SetInt("japan_machine_is_unlocked", 1);
    PlayerPrefs.SetInt("europe_machine_is_unlocked", 1);
    // Expected first-visit numbers: China gets 50 coins, 45 gold plus 2 special on the field and 1
    // dressing prize; Japan and Europe get 75, 42 plus 4, and 2.
    start(level);

    Assert.Equal(starting, coins());
    Assert.Equal(starting.ToString(), GameState.pan_player_script.TEXT_TOTAL_COINS.text);
    Assert.Equal(gold + specials, field());
    Assert.Equal(dressing_prizes, prizes());
    Vector3[] dressed = positions();

    // The second run has 123 coins and 200 XP, which is level 4 with 230 needed next, and the same
    // positions the first run saved.
    start(level, (level + "_total_coins", 123), (level + "_current_xp", 200));

    Assert.Equal(123, coins());
    Assert.Equal(4, Progression.current_level);
    Assert.Equal("200/230", GameState.progression_script.current_xp_display.text);
    Assert.Equal(dressed, positions());
    Assert.DoesNotContain("Exception", m_log.ToString());
  }

  [Fact]
  public void G7_a_tap_on_the_drop_area_spends_a_coin_and_drops_one_until_the_dots_or_the_coins_run_out() {
    returning("China", 7);
    Program.Run("tap WelcomeContinueButton");
    int before = field();

    // Each tap costs a coin and adds one to the field. Six dots minus one leaves 5.
    Program.Run("tap floor_Button");
    Assert.Equal(6, coins());
    Assert.Equal(before + 1, field());
    Assert.Equal(5, dots());
    for (int i = 0; i < 5; i++) {
      Program.Run("tap floor_Button");
    }
    Assert.Equal(1, coins());
    Assert.Equal(0, dots());
    // With no dots left, a tap drops nothing and only plays the max sound, even though a coin
    // remains.
    Program.Run("tap floor_Button");
    Assert.Equal(1, coins());
    Assert.EndsWith("SFX_MAX_COINS_PLACED", played());

    // Four seconds refill all six dots.
    Program.Run("wait 4");
    Assert.Equal(6, dots());
    Program.Run("tap floor_Button");
    Program.Run("tap floor_Button");
    Assert.Equal(0, coins());
    // Seven coins dropped in all (6 + 1), and the final tap with 0 coins shows the no-coins
    // arrows.
    Assert.Equal(before + 7, field());
    Assert.True(GameState.game_script.OBJ_NO_COINS_ARROWS_PARENT.activeSelf);
    Assert.EndsWith("SFX_COIN_SIDE_DROP", played());
  }

  [Fact]
  public void G7_a_touch_on_the_tap_area_drops_the_coin_under_it_and_one_beside_the_plow_drops_none() {
    returning("China", 10);
    Program.Run("tap WelcomeContinueButton");
    Vector3[] before = positions();

    // Screen x 180 and x 300 each drop one coin, left and right of centre within 1.19. x 100,
    // beside the plow, costs nothing.
    Program.Run("touch 180 500");
    Program.Run("wait 1");
    Program.Run("touch 300 500");
    Vector3[] dropped = positions().Except(before).ToArray();   // ordered by x
    Assert.Equal(2, dropped.Length);
    float left = dropped[0].x, right = dropped[1].x;
    Assert.Equal(8, coins());
    Assert.InRange(left, -1.19f, -0.3f);
    Assert.InRange(right, 0.3f, 1.19f);

    Program.Run("wait 1");
    Program.Run("touch 100 500");
    Assert.Equal(8, coins());
  }

  [Fact]
  public void G8_a_coin_in_the_front_tray_pays_a_coin_and_XP_and_one_in_a_gutter_is_lost_to_the_bonus_counter() {
    returning("China", 20);
    int before = field();

    // A gold coin moved into the tray pays 1 coin and 1 XP and leaves the field, and 1.5 s later
    // the bonus counter reads 11.
    Program.Run("move Coin_Gold(Clone) 0 0 -2.9");
    Assert.Equal(21, coins());
    Assert.Equal(1f, Progression.current_xp);
    Assert.Equal(before - 1, field());
    Program.Run("wait 1.5");
    Assert.Equal(11, bonus_count());

    // A box coin moved to the gutter at x -1.65 pays nothing, and the counter goes from 11 to 13.
    Program.Run("move Coin_Gold_Box(Clone) -1.65 0 0");
    Assert.Equal(21, coins());
    Assert.Equal(before - 2, field());
    Assert.Equal(13, bonus_count());
    Assert.EndsWith("SFX_COIN_SIDE_DROP", played());
  }

  [Fact]
  public void Four_coins_in_a_row_are_a_combo_that_turns_a_coin_silver() {
    // With the prize flag already set, the counter can reach 50 without the first-prize spawn.
    returning("China", 20, ("China_got_prize_once", 1));
    for (int i = 0; i < 4; i++) {
      Program.Run("move Coin_Gold(Clone) 0 0 -2.9");
    }
    Program.Run("wait 1.5");

    Assert.Equal(50, bonus_count());
    // The first special coin in play is now of the silver type.
    Assert.Equal(GameState.Silver_Coin_Index, ((GameObject) GameState.spawner_script.m_special_coins_in_game[0]).GetComponent<Coin>().m_coin_type);
  }

  [Fact]
  public void The_bonus_counter_spawns_a_prize_at_40_before_the_first_prize_then_asks_83() {
    returning("China", 20);
    for (int i = 0; i < 20; i++) {
      Program.Run("move Coin_Gold(Clone) -1.65 0 0");
    }

    // After twenty gutter drops one prize is in play, the counter is back at 0, the flag is saved
    // and the next requirement is 83.
    Assert.Equal(1, prizes());
    Assert.Equal(0, bonus_count());
    Assert.Equal(1, PlayerPrefs.GetInt("China_got_prize_once"));
    Assert.Equal(83, pan("m_bonus_count_requirement"));
  }

  [Fact]
  public void G10_enough_XP_levels_up_with_the_next_bonus_of_the_cycle() {
    returning("China", 20, ("China_current_xp", 49));
    Assert.Equal(1, Progression.level_up_bonus);

    // 49 saved XP plus 1 from the tray coin makes 50, which is level 2. The bonus of that level-up
    // raises the coin walls and moves the cycle from 1 to 2.
    Program.Run("move Coin_Gold(Clone) 0 0 -2.9");
    Program.Run("wait 1.5");

    Assert.Equal(2, Progression.current_level);
    Assert.Equal("2", GameState.progression_script.current_level_display.text);
    Assert.True(GameState.game_script.Get_Are_Coin_Walls_Up());
    Assert.Equal(2, Progression.level_up_bonus);
    Assert.Contains("SFX_LEVEL_UP", played());
  }

  [Theory]
  [InlineData(49, 1)]
  [InlineData(229, 4)]
  [InlineData(230, 5)]
  [InlineData(346, 6)]
  public void Saved_XP_at_a_level_requirement_restores_the_level_play_reached(int xp, int level) {
    returning("China", 20, ("China_current_xp", xp));

    // 49 is still level 1, 229 is level 4, 230 (the 200/230 shown in G4) is level 5, and 346 is
    // level 6.
    Assert.Equal(level, Progression.current_level);
  }

  [Fact]
  public void G6_below_the_limit_a_coin_regenerates_every_30_seconds_with_the_timer_counting_down() {
    returning("China", 10);
    Program.Run("wait 8");
    // start() already waited 1 s, so after 8 more the 30 s timer shows 30 - 9 = 21.
    Assert.Equal(":21", GameState.game_script.TEXT_REGEN_TIMER.text);

    Program.Run("wait 22");
    // 22 more seconds make 31 in all, past one cycle: 11 coins, also saved to prefs.
    Assert.Equal(11, coins());
    Assert.Equal(11, PlayerPrefs.GetInt("China_total_coins"));
  }

  [Fact]
  public void At_the_regen_limit_no_coin_regenerates_and_the_timer_is_blank() {
    returning("China", 40);
    Program.Run("wait 31");

    // 40 coins is the limit, so nothing regenerates and the timer is blank.
    Assert.Equal(40, coins());
    Assert.Equal("", GameState.game_script.TEXT_REGEN_TIMER.text);
  }

  [Fact]
  public void G5_after_a_gap_the_welcome_screen_pays_offline_regeneration_and_its_buttons_answer() {
    logoff("China", 30);
    PlayerPrefs.SetInt("China_not_a_fresh_install", 1);
    start("China", ("China_total_coins", 10));

    // 30 minutes offline at 9 minutes per coin pays 3 coins, for 13.
    Assert.Equal(13, coins());
    Assert.Equal("While offline, you\ngained 3 Coins.", GameState.welcome_screen_script.TEXT_COINS_GAINED.text);
    // The UI camera sits at x -5 while the welcome screen shows and returns to 0 on Continue.
    Assert.Equal(-5f, GameObject.Find("UI Camera").transform.position.x);
    Program.Run("tap WelcomeWhyButton");
    Assert.True(GameState.welcome_screen_script.S_PROMPT_WHY.gameObject.activeSelf);
    Program.Run("tap WelcomeContinueButton");
    Assert.Equal(0f, GameObject.Find("UI Camera").transform.position.x);
  }

  [Theory]
  [InlineData(38, 60, 0, 40)]
  [InlineData(10, 60, 2, 17)]
  [InlineData(45, 600, 0, 45)]
  public void Offline_regeneration_stops_at_the_limit_and_runs_at_the_collected_signs_rate(int had, int minutes, int signs_tier, int has) {
    logoff("China", minutes);
    PlayerPrefs.SetInt("China_not_a_fresh_install", 1);
    start("China", ("China_total_coins", had), ("signsa_cbonus", signs_tier));

    // 38 coins over 60 minutes is capped at 40. 10 coins at signs tier 2 gives 60 / 8 = 7, for 17.
    // 45, already past the limit, stays 45.
    Assert.Equal(has, coins());
    Assert.Equal(had >= 40, GameState.welcome_screen_script.TEXT_COINS_GAINED.text.StartsWith("You already have"));
    Assert.Equal(signs_tier == 0 ? "9 minutes." : "8 minutes.", GameState.welcome_screen_script.TEXT_OFFLINE_RATE_NUM.text);
  }

  [Fact]
  public void G21_pausing_saves_the_field_prizes_and_coins_and_the_next_run_restores_them() {
    returning("China", 20);
    Program.Run("tap WelcomeContinueButton");
    Program.Run("tap floor_Button");
    Program.Run("move Coin_Gold(Clone) 0 0 -2.9");
    GameState.collections_manager_script.Spawn_Random_Trinket();
    Program.Run("wait 1.5");
    // The pause saves the field, the prize and the coins. The next start passes no prefs, so
    // everything comes from the save.
    Program.Run("pause");
    Vector3[] saved = positions();
    int had = coins();

    start("China");

    Assert.Equal(had, coins());
    Assert.Equal(saved, positions());
    Assert.Equal(1, prizes());
  }

  [Fact]
  public void A_coin_destroyed_outside_the_spawner_leaves_the_saved_field_whole() {
    returning("China", 20);
    // The coin is destroyed directly, not through the spawner, so after a frame positions() no
    // longer lists it. The next run must match that live field.
    UnityEngine.Object.Destroy((GameObject) GameState.spawner_script.m_gold_coins_in_game[0]);
    Host.Frame();
    Vector3[] live = positions();
    Host.Quit();

    start("China");

    Assert.Equal(live, positions());
  }

  [Theory]
  [InlineData("China", 1)]
  [InlineData("China", 2)]
  [InlineData("China", 3)]
  [InlineData("China", 4)]
  [InlineData("China", 5)]
  [InlineData("China", 6)]
  [InlineData("China", 9)]
  [InlineData("China", 12)]
  [InlineData("Japan", 13)]
  [InlineData("Europe", 14)]
  public void G9_each_special_coin_in_the_tray_does_its_effect(string level, int type) {
    returning(level, 20);
    int before = field();
    into_tray(type);
    Program.Run("wait 5");
    Spawner s = GameState.spawner_script;
    // Counts the live special coins of type t.
    Func<int, int> count = t => s.m_special_coins_in_game.Cast<GameObject>().Count(g => g && g.GetComponent<Coin>().m_coin_type == t);

    switch (type) {
      case 1:  // shower
        // Each case checks the effect 5 s after the special coin reached the tray.
        Assert.Equal(before + 8, field());
        break;
      case 2:  // a giant coin drops, its landing shakes two coins in
        Assert.Equal(1, count(12));
        Assert.Equal(before + 1 + 2, field());
        Assert.Contains("SFX_GIANT_COIN_LANDING", played());
        break;
      case 3:  // coin walls
        Assert.True(GameState.game_script.Get_Are_Coin_Walls_Up());
        break;
      case 4:  // silver: a bonus coin
      case 6:
        Assert.Equal(22, coins());
        break;
      case 5:  // gift: four special coins
        Assert.Equal(before + 4, field());
        break;
      case 9:  // XP
        Assert.Equal(50 + Progression.special_non_silver_coin_xp + 1, Progression.current_xp);
        break;
      case 12: // giant: four bonus coins
        Assert.Equal(25, coins());
        break;
      case 13: // ninja: another ninja coin
        Assert.Equal(1, count(13));
        break;
      case 14: // trap door: three silver coins come up
        Assert.Equal(3, count(GameState.Silver_Coin_Index));
        Assert.All(s.m_special_coins_in_game.Cast<GameObject>(), g => Assert.Null(g.transform.parent));
        break;
    }
    Assert.DoesNotContain("Exception", m_log.ToString());
  }

  [Fact]
  public void China_every_fourth_giant_coin_is_the_dragon_cut_scene_that_knocks_the_dragon_into_play() {
    // The stored giant-coin count is set so that this giant coin plays the dragon scene.
    returning("China", 20, ("China_giant_coin_drop_count_for_dragon_fall", 1));
    into_tray(2);
    Program.Run("wait 1");
    Assert.True(GameObject.Find("GiantCoinDragon"));

    Program.Run("wait 4");
    Assert.Null(GameObject.Find("GiantCoinDragon"));
    Assert.Null(GameObject.Find("Dragon_Static"));
    Assert.NotNull(GameObject.Find("Dragon_Dynamic(Clone)"));
    Assert.NotNull(GameObject.Find("Coin_Giant(Clone)"));
    Assert.Contains("SFX_GIANT_COIN_LANDING", played());
  }

  [Fact]
  public void A_new_player_short_of_coins_gets_the_short_session_bonus_on_a_drop() {
    // No fresh-install flag marks a new player: the drop costs 1 of the 5 coins and adds the early
    // bonus coins.
    start("China", ("China_total_coins", 5));
    Program.Run("tap WelcomeContinueButton");
    Program.Run("tap floor_Button");
    Program.Run("wait 2");

    Assert.Equal(5 - 1 + (int) ABTestFunctions.m_short_session_early_bonus_coins, coins());
  }

  [Fact]
  public void The_coin_count_shrinks_for_three_digits_and_grows_back_below_100() {
    returning("China", 100);
    // At 100 coins the count is scaled to 0.8; one drop brings it to 99 and back to scale 1.
    Assert.Equal(0.8f, GameState.pan_player_script.TEXT_TOTAL_COINS.transform.localScale.x, 3);
    Program.Run("tap WelcomeContinueButton");
    Program.Run("tap floor_Button");

    Assert.Equal(1f, GameState.pan_player_script.TEXT_TOTAL_COINS.transform.localScale.x, 3);
  }

  [Fact]
  public void A_landed_coin_turned_ninja_by_the_collection_bonus_grows_and_is_saved() {
    returning("Japan", 20, ("ninja_cbonus", 6));
    // Seed 7 makes the bonus rolls repeatable, and the loop tries gold coins in order until one
    // becomes special.
    UnityEngine.Random.seed = 7;
    Spawner s = GameState.spawner_script;
    for (int i = 0; s.m_special_coins_in_game.length == 0; i++) {
      ((GameObject) s.m_gold_coins_in_game[i]).GetComponent<Coin>().Ninja_Coin_Collection_Bonus();
    }
    Program.Run("wait 0.5");

    GameObject ninja = (GameObject) s.m_special_coins_in_game[0];
    Assert.Equal(13, ninja.GetComponent<Coin>().m_coin_type);
    // After 0.5 s the scale is 1.08 cubed, three growth steps.
    Assert.Equal(1.08f * 1.08f * 1.08f, ninja.transform.localScale.x, 3);
    Assert.Equal(1, PlayerPrefs.GetInt("Japan_sp_coins_saved"));
  }

  [Fact]
  public void A_Luggage_prize_in_the_tray_grants_the_item_and_leaves_play() {
    returning("China", 20);
    GameState.collections_manager_script.spawn_specific_trinket(new Vector2(9, 0));  // CollectionsManager.LUGGAGE_INDEX
    Program.Run("wait 1");
    Program.Run("move Luggage(Clone) 0 0 -2.9");
    Program.Run("wait 3");

    // The luggage flag is saved, no prize remains in play or in the saved prizes, and fireworks
    // play.
    Assert.Equal(1, PlayerPrefs.GetInt("obtained_luggage"));
    Assert.Equal(0, prizes());
    Assert.Equal(0, PlayerPrefs.GetInt("China_trinks_saved"));
    Assert.Contains("SFX_FIREWORKS", played());
    Assert.DoesNotContain("Exception", m_log.ToString());
  }

  [Fact]
  public void A_dragon_prize_in_the_tray_brings_the_static_dragon_back_without_a_level_up() {
    returning("China", 20);
    GameState.collections_manager_script.spawn_specific_trinket(new Vector2(GameState.collections_manager_script.DYNAMIC_DRAGON_INDEX, 0));
    Program.Run("move Dragon_Dynamic(Clone) 0 0 -2.9");
    GameObject dragon = GameObject.Find("Dragon_Static");
    // The static dragon's alpha is 0 right after the dragon prize reaches the tray and returns to
    // 1 within 12 s.
    Assert.Equal(0f, dragon.GetComponent<DragonStaticBehavior>().my_alpha());

    Program.Run("wait 12");
    Assert.Equal(1f, dragon.GetComponent<DragonStaticBehavior>().my_alpha());
    Assert.Contains("SFX_DRAGON_BREATH", played());
  }
}
