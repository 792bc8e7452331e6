/*
 * Drives the game-selection scene through a scripted player. Each test seeds PlayerPrefs, starts
 * the GameSelection level, and then passes text commands such as "tap X" and "wait 1" to
 * Program.Run. It then checks the loaded level, the selection GUI's fields and the objects in the
 * scene. The start helper has to come before any command, because it resets and seeds the prefs
 * that the scene reads when it loads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>G1-G3: the selection screen, its stats panel, and play through Loading.</summary>
public class StartTests {
  private static GameSelectionGUIBehavior gui() { return GameObject.Find("GameSelectionGUI").GetComponent<GameSelectionGUIBehavior>(); }

  /// <summary>A player who has been in China before, so the screen stays up.</summary>
  private static void start(params (string key, object value)[] prefs) {
    PlayerPrefs.FilePath = null;
    // Without this flag the scene skips the screen and passes through Loading into China, as the
    // fresh-install test shows.
    PlayerPrefs.SetInt("China_not_a_fresh_install", 1);
    TestSupport.SetPrefs(prefs);
    // The level loads only after the prefs are seeded, so its startup reads the seeded values.
    Levels.Start("GameSelection");
  }

  [Fact]
  public void Opens_at_the_selection_screen_with_the_last_game_selected() {
    start(("last_game_played", "Europe"));
    Program.Run("wait 1");

    Assert.Equal("GameSelection", Application.loadedLevelName);
    Assert.Equal("Europe", gui().selectedGame);
    // These persistent objects are spawned from prefabs, so they are found by their "(Clone)"
    // names.
    Assert.NotNull(GameObject.Find("PersistentGameSelected(Clone)"));
    Assert.NotNull(GameObject.Find("AndroidHelper(Clone)"));
  }

  [Fact]
  public void A_fresh_install_goes_straight_through_Loading_into_China() {
    // No seeding happens here, so the not-a-fresh-install flag is absent.
    PlayerPrefs.FilePath = null;
    Levels.Start("GameSelection");
    Program.Run("wait 1");

    Assert.Equal("China", Application.loadedLevelName);
    Assert.Equal("China", GameObject.Find("PersistentGameSelected(Clone)").GetComponent<PersistentGameSelected>().game_selected);
  }

  [Fact]
  public void Returning_to_the_selection_screen_keeps_one_of_each_persistent_object() {
    start();
    Program.Run("tap ChinaPlayButton");
    Program.Run("wait 1");
    // The selection screen is loaded again, so a second copy of each persistent object would
    // appear if its startup did not prevent duplicates.
    Host.LoadLevel("GameSelection");
    Program.Run("wait 1");

    Assert.Single(Object.FindObjectsOfType<PersistentGameSelected>());
    Assert.Single(Object.FindObjectsOfType<AndroidHelper>());
    Assert.Single(Object.FindObjectsOfType<CrossPromoManager>());
  }

  [Fact]
  public void Tapping_a_map_icon_shows_its_stats_and_a_locked_machine_its_items() {
    // The seeded values feed the panel: 120 coins shows as "120", zero XP shows as level "1", and
    // obtained_luggage 1 gives the "1/1" luggage count checked later.
    start(("China_total_coins", 120), ("China_current_xp", 0), ("China_collectable00", 6), ("obtained_luggage", 1));
    Program.Run("tap JapanMapIcon");
    // Tapping Japan first means China is selected through a change, so the scale check compares
    // the selected icon at 1.2 with the unselected one at 1.
    Program.Run("tap ChinaMapIcon");
    GameSelectionGUIBehavior g = gui();

    Assert.Equal("China", g.selectedGame);
    Assert.Equal("120", g.coinsTextAmount.text);
    Assert.Equal("1", g.levelTextAmount.text);
    Assert.Equal("2.7%", g.prizeCollectionTextAmount.text);
    Assert.Equal("1 coin per " + CollectionBonus.Get_Offline_Coin_Regen_Rate() + " min.", g.coinRegenOfflineAmount.text);
    Assert.Equal("1 coin per " + CollectionBonus.Get_Online_Coin_Regen_Rate() + " sec.", g.coinRegenOnlineAmount.text);
    Assert.Equal(1.2f, GameObject.Find("ChinaMapIcon").transform.localScale.x, 3);
    Assert.Equal(1f, GameObject.Find("JapanMapIcon").transform.localScale.x, 3);

    Program.Run("tap JapanMapIcon");

    // With these prefs Japan is locked, so it shows its lock icon in place of a play button.
    Assert.True(GameState.m_machine_is_locked);
    Assert.NotNull(GameObject.Find("JapanLockIcon"));
    Assert.Null(GameObject.Find("JapanPlayButton"));
    Assert.Equal("1/1", g.luggage_stats_text.GetComponent<TextMesh>().text);
    Assert.Equal("0/1", g.ticket_stats_text.GetComponent<TextMesh>().text);
    Assert.Equal("0/1", g.passport_stats_text.GetComponent<TextMesh>().text);
  }

  [Fact]
  public void The_play_button_goes_through_Loading_to_the_machine() {
    start();
    Program.Run("tap ChinaPlayButton");

    // Loading is checked before the wait, while it is still the loaded level.
    Assert.Equal("Loading", Application.loadedLevelName);
    Program.Run("wait 1");
    Assert.Equal("China", Application.loadedLevelName);
    Assert.Equal("China", GameObject.Find("PersistentGameSelected(Clone)").GetComponent<PersistentGameSelected>().game_selected);
  }

  [Fact]
  public void A_locked_machines_lock_opens_it_through_Loading() {
    start();
    Program.Run("tap EuropeMapIcon");
    Program.Run("tap EuropeLockIcon");
    Program.Run("wait 1");

    Assert.Equal("Europe", Application.loadedLevelName);
  }
}
