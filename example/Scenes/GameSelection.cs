/*
 * The GameSelection and Loading levels, as their scenes hold them.
 *
 * GameSelection: Main Camera (tagged MainCamera; the scene, camera, unlocking and time scripts) with
 * GameSelectionGUI under it (MachineUnlockingManager looks for the GUI among the camera's children):
 * the map icons, the per-game logo groups "GUI<Game>" with their "<Game>PlayButton", the locked
 * machine panels with their lock icons and item counts, and the stats texts. Taps are raycast from
 * the camera (at most 100 units), so every button has a box collider in front of it. The two
 * prefabs that the GUI makes once and keeps: PersistentGameSelected and AndroidHelper; the latter
 * also holds Assembly-CSharp's session scripts: Flurry, and a child "CrossPromoManager" with its
 * CrossPromoPointHandler (a child, since CrossPromoManager renames its object, which would hide
 * the helper from the GUI's Find("AndroidHelper(Clone)") and make a second one). The scene's
 * AndroidResizeManager refits the map for the screen's aspect ratio.
 */
using System;
using UnityEngine;

public static partial class Scenes {
  /// <summary>The selection screen's GUI behaviour, for the other tables of this level.</summary>
  public static GameSelectionGUIBehavior SelectionGUI;

  public static void GameSelection() {
    GameObject cam = Levels.Obj("Main Camera", typeof(Camera), typeof(GameSelectionSceneBehavior), typeof(GameSelectionCameraBehavior),
      typeof(MachineUnlockingManager), typeof(TimeScript));
    cam.tag = "MainCamera";

    GameObject gui = child(cam, "GameSelectionGUI", typeof(GameSelectionGUIBehavior));
    gui.transform.localPosition = new Vector3(0f, 0f, 10f);
    var g = SelectionGUI = gui.GetComponent<GameSelectionGUIBehavior>();
    Levels.Set(cam.GetComponent<GameSelectionSceneBehavior>(), "GAMESELECTIONGUIOBJ", gui);

    GameObject map = child(gui, "Map");
    map.transform.localPosition = new Vector3(0f, 2f, 0f);
    var icons = new GameObject[3];
    var unlocked_maps = new GameObject[3];
    var specific = new GameObject[3];
    var locked = new GameObject[3];
    var locks = new GameObject[3];
    for (int i = 0; i < 3; i++) {
      string game = GameState.game_types[i];
      icons[i] = child(map, game + "MapIcon", typeof(MeshRenderer), typeof(BoxCollider));
      icons[i].transform.localPosition = new Vector3(-2f + 2f * i, 0f, 0f);
      specific[i] = child(gui, "GUI" + game, typeof(MeshRenderer));
      specific[i].transform.localPosition = new Vector3(0f, -3f, 0f);
      child(specific[i], game + "PlayButton", typeof(MeshRenderer), typeof(BoxCollider));
      if (i > 0) {
        unlocked_maps[i] = child(map, game + "UnlockedMap", typeof(MeshRenderer));
        locked[i] = child(gui, game + "LockedMachineGUI");
        locked[i].transform.localPosition = new Vector3(0f, -3f, 0f);
        locks[i] = child(locked[i], game + "LockIcon", typeof(MeshRenderer), typeof(BoxCollider));
      }
    }
    var camera_behaviour = cam.GetComponent<GameSelectionCameraBehavior>();
    Levels.Set(camera_behaviour, "chinaMapIcon", icons[0]);
    Levels.Set(camera_behaviour, "japanMapIcon", icons[1]);
    Levels.Set(camera_behaviour, "europeMapIcon", icons[2]);
    Levels.Set(camera_behaviour, "gameSelectionGUI", gui);
    Levels.Set(g, "m_map_icons", icons);
    Levels.Set(g, "m_map_icon_selected_scale", 1.2f);
    Levels.Set(g, "m_unlocked_maps", unlocked_maps);
    Levels.Set(g, "guiGameSpecificObjects", specific);
    Levels.Set(g, "m_locked_machine_gui_elements", locked);
    Levels.Set(g, "lock_icon", locks);

    GameObject unlocked_panel = child(gui, "UnlockedMachineGUIElements");
    g.coinsTextAmount = text(unlocked_panel, "CoinsTextAmount");
    g.levelTextAmount = text(unlocked_panel, "LevelTextAmount");
    g.prizeCollectionTextAmount = text(unlocked_panel, "PrizeCollectionTextAmount");
    g.coinRegenOfflineAmount = text(unlocked_panel, "CoinRegenOfflineAmount");
    g.coinRegenOnlineAmount = text(unlocked_panel, "CoinRegenOnlineAmount");
    GameObject locked_panel = child(gui, "LockedMachineGUIElements");
    Levels.Set(g, "unlockedMachineGUIElements", unlocked_panel);
    Levels.Set(g, "lockedMachineGUIElements", locked_panel);
    g.passport_stats_text = text(locked_panel, "PassportStatsText").gameObject;
    g.luggage_stats_text = text(locked[1], "LuggageStatsText").gameObject;
    g.ticket_stats_text = text(locked[1], "TicketStatsText").gameObject;
    g.backpack_stats_text = text(locked[2], "BackpackStatsText").gameObject;
    g.ticket_europe_stats_text = text(locked[2], "TicketEuropeStatsText").gameObject;

    g.GAMESELECTED_PREFAB = Levels.Prefab("PersistentGameSelected", typeof(PersistentGameSelected));
    GameObject helper = Levels.Prefab("AndroidHelper", typeof(AndroidHelper), typeof(Flurry));
    Host.Asset(() => new GameObject("CrossPromoManager", typeof(CrossPromoManager), typeof(CrossPromoPointHandler)).transform.parent = helper.transform);
    g.ANDROID_HELPER_PREFAB = helper;

    var coins = Levels.Add<GameSelectionCoinsFieldBehavior>("GameSelectionCoinsField");
    coins.CoinPrefabs = new[] { Levels.Prefab("GameSelectionCoin", typeof(MeshRenderer)) };

    AndroidResizes(map);
    GameSelectionMenus();
    ShopObjects();
  }

  /// <summary>A child placed at its parent's origin, as a scene places it; further placing is local.</summary>
  private static GameObject child(GameObject parent, string name, params Type[] components) {
    GameObject go = Levels.Child(parent, name, components);
    go.transform.localPosition = Vector3.zero;
    return go;
  }

  private static TextMesh text(GameObject parent, string name) {
    GameObject go = child(parent, name, typeof(MeshRenderer), typeof(TextMesh));
    go.tag = "Text";
    return go.GetComponent<TextMesh>();
  }

  /// <summary>The map's fit for screens other than the 480x800 it is laid out for, and for the room a removed banner leaves.</summary>
  private static void AndroidResizes(GameObject map) {
    var manager = Levels.Add<AndroidResizeManager>("AndroidResizeManager");
    Levels.Set(manager, "m_resize_list", resizes(manager.gameObject, "Resize_", "Droid_480x854", map, "LocalScale", new Vector3(0.95f, 0.95f, 0.95f), 0.5f,
      "HTCLegend_320x480", map, "LocalScale", new Vector3(0.9f, 0.9f, 0.9f), 0f));
    Levels.Set(manager, "m_resize_list_remove_ads", resizes(manager.gameObject, "RemoveAds_", "NexusOne_480x800", map, "LocalPosition", new Vector3(0f, 1.6f, 0f), 0f,
      "Droid_480x854", map, "LocalPosition", new Vector3(0f, 1.7f, 0f), 0f));
  }

  /// <summary>Assembly-CSharp's AndroidResize list, one AndroidResize a ratio, each with one item of one change (ratio, target, change, value, delay...).</summary>
  private static Array resizes(GameObject parent, string prefix, params object[] rows) {
    Type resize = typeof(AndroidResizeManager).Assembly.GetType("AndroidResize");
    Type item = typeof(AndroidResizeManager).Assembly.GetType("AndroidResizeItem");
    Type change = typeof(AndroidResizeManager).Assembly.GetType("AndroidResizeChange");
    Array list = Array.CreateInstance(resize, rows.Length / 5);
    for (int i = 0; i < list.Length; i++) {
      string ratio = (string) rows[i * 5];
      GameObject r = child(parent, prefix + ratio, resize);
      GameObject it = child(r, "Item_" + ((GameObject) rows[i * 5 + 1]).name, item, change);
      Component c = it.GetComponent(change);
      Levels.Set(c, "m_change_type", Enum.Parse(change.GetNestedType("ChangeType"), (string) rows[i * 5 + 2]));
      Levels.Set(c, "m_change_values", rows[i * 5 + 3]);
      Levels.Set(c, "m_start_later_seconds", rows[i * 5 + 4]);
      Array changes = Array.CreateInstance(change, 1);
      changes.SetValue(c, 0);
      Levels.Set(it.GetComponent(item), "m_game_object", rows[i * 5 + 1]);
      Levels.Set(it.GetComponent(item), "m_change_list", changes);
      Array items = Array.CreateInstance(item, 1);
      items.SetValue(it.GetComponent(item), 0);
      Levels.Set(r.GetComponent(resize), "m_aspect_ratio", Enum.Parse(resize.GetNestedType("AspectRatio"), ratio));
      Levels.Set(r.GetComponent(resize), "m_resize_item_list", items);
      list.SetValue(r.GetComponent(resize), i);
    }
    return list;
  }

  public static void Loading() {
    Levels.Obj("Main Camera", typeof(Camera)).tag = "MainCamera";
    var loading = Levels.Add<Loading>("Loading");
    Levels.Set(loading, "m_loading_background", Levels.Add<MeshRenderer>("LoadingBackground"));
  }

  static partial void GameSelectionMenus();
}
