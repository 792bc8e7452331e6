using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>G11, G12, G17-G20: collections, unlocking, options, tutorial tips, more games and quitting; then the rules they rest on.</summary>
public class MenuTests {
  /// <summary>A player who has been in China before (so the selection screen stays up), with the given prefs.</summary>
  private static void start(string level, params (string key, int value)[] prefs) {
    PlayerPrefs.FilePath = null;
    TestSupport.SetStatic(typeof(InputManager), "s_instance", null);
    GameState.general_popup_open = GameState.specific_popup_open = false;
    PlayerPrefs.SetInt("China_not_a_fresh_install", 1);
    foreach (var p in prefs) {
      PlayerPrefs.SetInt(p.key, p.value);
    }
    Levels.Start(level);
  }
  private static bool shown(string name) { return GameObject.Find(name) != null; }

  [Fact]
  public void G12_items_unlock_Japan_on_the_selection_screen_and_the_item_popups_open() {
    // Migration grants: a finished upgrade set gives the ticket, level 50 in China the passport.
    start("GameSelection", ("obtained_luggage", 1), ("China_collectable90", 1), ("China_collectable91", 1), ("China_collectable92", 2),
      ("China_collectable93", 1), ("China_current_xp", 10000000));
    Program.Run("tap JapanMapIcon");

    Assert.Equal(1, PlayerPrefs.GetInt("obtained_ticket"));
    Assert.Equal(1, PlayerPrefs.GetInt("obtained_passport"));
    Assert.False(GameState.m_machine_is_locked);
    Assert.True(shown("JapanPlayButton") && shown("JapanUnlockedMap"));

    Program.Run("tap EuropeMapIcon");
    Assert.True(GameState.m_machine_is_locked);
    Assert.Equal("0/1", GameObject.Find("BackpackStatsText").GetComponent<TextMesh>().text);
    Program.Run("tap BackpackButton");
    Assert.True(GameState.specific_popup_open);
    Assert.True(shown("Backpack_Purchase_Button") && !shown("Passport_Purchase_Button"));
    Program.Run("tap PopupCloseButton");
    Program.Run("tap PassportButton");
    Assert.True(shown("PassportObjects") && !shown("Passport_Purchase_Button"));
  }

  [Fact]
  public void G20_the_Back_key_on_the_selection_screen_opens_the_exit_prompt_that_quits_on_confirm() {
    start("GameSelection");
    Program.Run("key Escape");
    Program.Run("wait 1");

    Assert.True(GameObject.Find("ExitPrompt").GetComponent<ExitPrompt>().is_visible());
    Assert.True(GameObject.Find("InputBlocker").collider.enabled);
    Program.Run("tap ExitConfirmButton");
    Assert.True(Host.QuitRequested);
  }
}
