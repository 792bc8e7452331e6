/*
 * The machine levels (China, Japan, Europe), as their scenes hold them.
 *
 * The machine stands at the world's origin, where the code puts coins: the field spans x -1.3..1.3,
 * z -2.4..1.6 on the floor (y 0); the front tray (Pan_Player) lies beyond z -2.4, the side gutters
 * (Pan_Carnie) beyond x +-1.3. Its collision prefab (<Game>OriginalMachineCollision, in Resources:
 * the floor, the tap area "floor_Button" or Europe's "floor_button", the plow, the coin-landing
 * trigger) is loaded by GameState. "Main Camera" (tagged MainCamera) looks down at the field and
 * holds what the code finds on Camera.main: GameState, Spawner, MachineUnlockingManager (and
 * Europe's TrapDoor). Coins and prizes are the Resources prefabs Coins/* and Prizes/*.
 * The interface is seen by "UI Camera" (orthographic, above the machine at y 20, looking along +z,
 * drawn over the machine): its panels lie in the plane z 0 at the x the interface moves the camera
 * to (machine 0, welcome screen -5, collections 5, options 10, coin shop -10, more games -15, quit
 * -20); the HUD (coins, level, regen timer, coin dots, no-coins arrows, bonus messages, the Free
 * Coins and coin-shop buttons) rides on the camera, its buttons above the internal banner's strip and
 * just behind the panels, so that a panel's button wins where they overlap. Other tables of these
 * levels (menus, shop) are called after this one and find its objects through the fields below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes {
  /// <summary>The machine's game state, interface, collections and interface camera, for the other tables of this level.</summary>
  public static GameState MachineGame;
  public static InGameUserInterfaceBehavior MachineUI;
  public static CollectionsManager MachineCollections;
  public static GameObject MachineUICamera;

  /// <summary>Collection types by index, as CollectionsManager's *_INDEX constants number them.</summary>
  private static readonly Dictionary<string, string[]> COLLECTION_TYPES = new Dictionary<string, string[]> {
    { "China", new[] { "Rabbits", "Japanese", "Lanterns", "Fireworks", "Fans", "Dragons", "SignsA", "SignsB", "SignsC", "Luggage", "DynamicDragon" } },
    { "Japan", new[] { "BonsaiTree", "Monster", "Dress", "Sumo", "Ninja", "Sushi", "Armor", "Pagoda", "Ships", "Origami", "Backpack" } },
    { "Europe", new[] { "Italy", "Spain", "Scotland", "England", "Switzerland", "Germany", "Ireland", "France", "Netherlands" } },
  };
  private static readonly string[] COIN_PREFABS = { "Coin_Gold", "Coin_Blue", "Coin_Red", "Coin_Teal", "Coin_Silver_Bonus", "Coin_Orange", "Coin_GC",
    "Coin_XP15", "Coin_XP30", "Coin_XP50", "Coin_XP75", "Coin_XP100", "Coin_Giant", "Coin_Purple", "Coin_Bronze" };

  public static void Machine(string level) {
    // The machine's camera and the scripts the code finds on it
    var types = new List<Type> { typeof(Camera), typeof(GameState), typeof(Spawner), typeof(MachineUnlockingManager) };
    if (level == "Europe") {
      types.Add(typeof(TrapDoor));
    }
    GameObject cam = Levels.Obj("Main Camera", types.ToArray());
    cam.tag = "MainCamera";
    cam.transform.position = new Vector3(0f, 4.5f, -5.5f);
    cam.transform.eulerAngles = new Vector3(40f, 0f, 0f);
    GameState game = MachineGame = cam.GetComponent<GameState>();
    game.game_type_passed_in = level;
    Spawner spawner = cam.GetComponent<Spawner>();

    // The interface camera, its HUD and panels
    GameObject ui_cam = MachineUICamera = Levels.Obj("UI Camera", typeof(Camera));
    ui_cam.transform.position = new Vector3(0f, 20f, -10f);
    Camera ui_camera = ui_cam.GetComponent<Camera>();
    ui_camera.orthographic = true;
    ui_camera.depth = 1f;
    InGameUserInterfaceBehavior ui = MachineUI = Levels.Add<InGameUserInterfaceBehavior>("InGameUserInterface");
    ui.TRANS_CAMERA = ui_cam.transform;
    ui.OBJ_UI_CAMERA = ui_camera;
    ui.OBJ_FREE_COINS = button(ui_cam, "FreeCoinsButton", 2f, -3.5f, 10.5f);
    ui.OBJ_B_IAP_OPEN_SHOP = button(ui_cam, "CoinShopButton", -2f, -3.5f, 10.5f);
    GameObject shop = panel("CoinShopPanel", -10f);
    ui.OBJ_B_IAP_GET_COINS_LVL_1 = button(shop, "BuyCoins1", -2f, 2f, 0f);
    ui.OBJ_B_IAP_GET_COINS_LVL_2 = button(shop, "BuyCoins2", 2f, 2f, 0f);
    ui.OBJ_B_IAP_GET_COINS_LVL_3 = button(shop, "BuyCoins3", -2f, -1f, 0f);
    ui.OBJ_B_IAP_GET_COINS_LVL_4 = button(shop, "BuyCoins4", 2f, -1f, 0f);
    ui.OBJ_B_IAP_BACK = button(shop, "CoinShopBack", 0f, -3f, 0f);

    game.TEXT_REGEN_TIMER = hud_text(ui_cam, "RegenTimerText", -2f, 3.4f);
    game.A_COIN_DOT_RENDERERS = Enumerable.Range(1, 6).Select(i => hud(ui_cam, "CoinDot" + i, -2.6f + 0.3f * i, 3f).GetComponent<Renderer>()).ToArray();
    game.OBJ_NO_COINS_ARROWS_PARENT = hud(ui_cam, "NoCoinsArrows", -2f, -3f);
    child(game.OBJ_NO_COINS_ARROWS_PARENT, "NoCoinsArrow", typeof(MeshRenderer));
    Levels.Inactive(game.OBJ_NO_COINS_ARROWS_PARENT);
    game.OBJ_T_TAP_HERE = hud(ui_cam, "TapHere", 0f, 0f);
    Levels.Unassigned(game, "OBJ_FLOOR_BUTTON");

    // Trays
    var pan = Levels.Obj("Pan_Player", typeof(Pan_Player), typeof(TutorialPopup), typeof(BoxCollider)).GetComponent<Pan_Player>();
    trigger(pan.gameObject, new Vector3(0f, 0f, -2.9f), new Vector3(3f, 2f, 1f));
    pan.TEXT_TOTAL_COINS = hud_text(ui_cam, "CoinsText", -2f, 4f);
    pan.TRANS_BONUS_MESSAGES = Enumerable.Range(1, 6).Select(i => hud(ui_cam, "BonusMessage" + i, 0f, -50f).transform).ToArray();
    GameObject carnie = Levels.Obj("Pan_Carnie", typeof(Pan_Carnie), typeof(BoxCollider), typeof(BoxCollider));
    BoxCollider[] gutters = carnie.GetComponents<BoxCollider>();
    for (int side = 0; side < 2; side++) {
      gutters[side].isTrigger = true;
      gutters[side].center = new Vector3(side == 0 ? -1.65f : 1.65f, 0f, -0.4f);
      gutters[side].size = new Vector3(0.5f, 2f, 4.2f);
    }

    // Progression, sound, time, welcome screen, A/B functions
    Progression progression = Levels.Add<Progression>("Progression");
    progression.current_xp_display = hud_text(ui_cam, "XPText", 1.5f, 4f);
    progression.current_level_display = hud_text(ui_cam, "LevelText", 2.5f, 4f);
    Levels.Add<Sound>("Sound");
    Levels.Add<TimeScript>("TimeScript");
    Levels.Add<ABTestFunctions>("ABTestFunctions");
    GameObject welcome_panel = panel("WelcomeScreen", -5f, typeof(WelcomeScreen));
    var welcome = welcome_panel.GetComponent<WelcomeScreen>();
    welcome.OBJ_B_CONTINUE = button(welcome_panel, "WelcomeContinueButton", 0f, -3.5f, 0f);
    welcome.OBJ_B_WHY = button(welcome_panel, "WelcomeWhyButton", 2f, -2f, 0f);
    welcome.TEXT_COINS_GAINED = text(welcome_panel, "CoinsGainedText");
    welcome.TEXT_REGEN_LIMIT_NUM = text(welcome_panel, "RegenLimitText");
    GameObject why = child(welcome_panel, "WhyPrompt", typeof(ArrowPrompt));
    welcome.S_PROMPT_WHY = why.GetComponent<ArrowPrompt>();
    Levels.Inactive(why);

    // Spawner: coin prefabs and places
    spawner.PREFAB_GOLD_COIN = spawner.PREFAB_GOLD_COIN_3G = load("Coins/Coin_Gold");
    spawner.PREFAB_GOLD_COIN_W_BOX = spawner.PREFAB_GOLD_COIN_W_BOX_3G = load("Coins/Coin_Gold_Box");
    spawner.SPECIAL_COIN_PREFABS = COIN_PREFABS.Select(n => load("Coins/" + n)).ToArray();
    spawner.TRANS_COIN_SPAWN = place("CoinSpawn", -0.85f, 0.05f, -1f, -90f);
    spawner.TRANS_GIANT_COIN_SPAWN = place("GiantCoinSpawn", 0f, 0.9f, 0.5f, -90f);
    spawner.STARTUP_LOCATION_OF_SPECIAL_COIN_01 = place("StartupSpecialCoin1", -0.6f, 0.1f, 0.2f, 0f);
    spawner.STARTUP_LOCATION_OF_SPECIAL_COIN_02 = place("StartupSpecialCoin2", 0.6f, 0.1f, 0.2f, 0f);
    spawner.STARTUP_LOCATION_OF_SPECIAL_COIN_03 = place("StartupSpecialCoin3", -0.3f, 0.1f, -0.4f, 0f);
    spawner.STARTUP_LOCATION_OF_SPECIAL_COIN_04 = place("StartupSpecialCoin4", 0.3f, 0.1f, -0.4f, 0f);
    spawner.STARTUP_LOCATION_OF_GIFT = place("StartupGift", 0f, 0.2f, 0.5f, 0f);
    spawner.STARTUP_LOCATION_OF_GIFT_02 = place("StartupGift2", 0.4f, 0.2f, -0.8f, 0f);
    spawner.STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB_02 = 2;
    spawner.STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB_02 = 1;

    // Coin walls (hole fillers) rise along -z (Europe's gondola along -x)
    GameObject walls = Levels.Obj("HoleFillers", typeof(MeshRenderer));
    walls.transform.position = level == "Europe" ? new Vector3(1.5f, 0.2f, -1.5f) : new Vector3(0f, 0.2f, 1.5f);
    walls.transform.eulerAngles = level == "Europe" ? new Vector3(0f, 0f, -45f) : new Vector3(-45f, 0f, 0f);
    game.TRANS_HOLE_FILLERS = walls.transform;
    Levels.Inactive(walls);
    if (level == "Japan") {
      game.leftWall = Levels.Obj("ManekiNekoLeft", typeof(ManekiNekoBehavior));
      game.rightWall = Levels.Obj("ManekiNekoRight", typeof(ManekiNekoBehavior));
    } else if (level == "Europe") {
      game.leftWall = Levels.Obj("Gondola", typeof(GondolaBehavior));
    }

    // Collections: the manager with one Collection a set, four prizes a set
    GameObject collections_panel = panel("CollectionsPanel", 5f);
    var collection_types = new List<Type> { typeof(CollectionsManager) };
    if (level != "Europe") {
      collection_types.Add(typeof(UnlockMachineCollection));
    }
    GameObject menu = child(collections_panel, "Menu_Collections_Manager", collection_types.ToArray());
    CollectionsManager collections = MachineCollections = menu.GetComponent<CollectionsManager>();
    collections.TRANS_TRINKET_SPAWN = place("TrinketSpawn", 0f, 0.3f, 0.2f, 0f);
    collections.TEXTURE_LOCK_AND_TIERS = Enumerable.Range(0, 7).Select(i => new Texture { name = "Tier" + i }).ToArray();
    string[] sets = COLLECTION_TYPES[level];
    collections.COLLECTIONS_ARRAY = new Collection[sets.Length];
    for (int i = 0; i < sets.Length; i++) {
      Collection set = child(menu, "Collection_" + sets[i], typeof(Collection)).GetComponent<Collection>();
      set.m_collection_index = i;
      set.COLLECTION_TYPE = sets[i];
      set.TRINKET_VALUE = 5;
      set.A_COLLECTABLES_TEXT = Enumerable.Range(0, 4).Select(j => text(set.gameObject, sets[i] + "Count" + j)).ToArray();
      string prize = sets[i] == "Luggage" || sets[i] == "Backpack" ? sets[i] : sets[i] == "DynamicDragon" ? "Dragon_Dynamic" : "Prize";
      set.A_TRINKET_PREFABS = Enumerable.Repeat(load("Prizes/" + prize), 4).ToArray();
      collections.COLLECTIONS_ARRAY[i] = set;
    }
    Levels.Set(Levels.Add<ProgressiveChance>("ChanceToSaveSpecialCoin"), "m_player_pref_key", level + "_save_special_coin_chance");
    Levels.Set(Levels.Add<ProgressiveChance>("ChanceToSavePrize"), "m_player_pref_key", level + "_save_prize_chance");

    if (level != "China") {
      Levels.Unassigned(spawner, "giantCoinAnimationComponent");
    }
    if (level == "China") {
      ChinaDragon(spawner, pan, carnie.GetComponent<Pan_Carnie>(), progression, collections);
    } else if (level == "Europe") {
      EuropeTrapDoor(cam.GetComponent<TrapDoor>());
    }

    MachineMenus(level);
    MachineShop(level);
  }

  static partial void MachineMenus(string level);
  static partial void MachineShop(string level);

  /// <summary>China's dragon: the static dragon that a dragon prize brings back, and the giant-coin cut-scene that knocks it down.</summary>
  private static void ChinaDragon(Spawner spawner, Pan_Player pan, Pan_Carnie carnie, Progression progression, CollectionsManager collections) {
    GameObject dragon = Levels.Obj("Dragon_Static", typeof(MeshRenderer), typeof(DragonStaticBehavior));
    dragon.transform.position = new Vector3(0f, 1f, 2.2f);
    var machine = Levels.Add<MeshRenderer>("MachineBody");
    machine.materials = new[] { new Material(), new Material() };
    var behaviour = dragon.GetComponent<DragonStaticBehavior>();
    Levels.Set(behaviour, "machine_renderer", machine);
    Levels.Set(behaviour, "PROGRESSION_COMP", progression);
    Levels.Set(behaviour, "collectionManagerObject", collections.gameObject);
    Levels.Set(spawner, "StaticDragon", dragon);
    Levels.Set(pan, "StaticDragon", dragon);
    Levels.Set(carnie, "StaticDragon", dragon);
    Levels.Set(collections, "staticDragon", dragon);

    // The cut-scene's clip: the coin lands (the earthquake) a second in, the dragon falls at its end;
    // its two animation events call IncrementState, as the scene's clip does.
    GameObject cut = Levels.Obj("GiantCoinDragon", typeof(GiantCoinAnimationController), typeof(Animation));
    cut.transform.position = new Vector3(0f, 1f, 1.2f);
    var clip = new AnimationClip { name = "GiantCoinDragon", length = 2f };
    clip.AddEvent(new AnimationEvent { functionName = "IncrementState", time = 1f });
    clip.AddEvent(new AnimationEvent { functionName = "IncrementState", time = 2f });
    cut.GetComponent<Animation>().clip = clip;
    var controller = cut.GetComponent<GiantCoinAnimationController>();
    Levels.Set(controller, "giantCoinPrefab", spawner.SPECIAL_COIN_PREFABS[spawner.COIN_PREFAB_INDEX_GIANT]);
    Levels.Set(controller, "StaticDragon", dragon);
    Levels.Set(controller, "PREFAB_DRAGON_DYNAMIC_EASY", load("Prizes/Dragon_Dynamic"));
    Levels.Set(spawner, "giantCoinAnimationComponent", controller);
    Levels.Inactive(cut);
  }

  /// <summary>Europe's trap door in the floor's front, with the colliders that hold coins while it is open.</summary>
  private static void EuropeTrapDoor(TrapDoor trap) {
    GameObject door = Levels.Obj("Trap_Door", typeof(MeshRenderer));
    door.transform.position = new Vector3(0f, -0.5f, -1.2f);
    GameObject collision = Levels.Obj("TrapCollision");
    child(collision, "TrapWall", typeof(BoxCollider)).GetComponent<BoxCollider>().enabled = false;
    Levels.Set(trap, "m_trap_door", door);
    Levels.Set(trap, "m_trap_collision", collision);
  }

  private static GameObject load(string path) { return (GameObject) Resources.Load(path); }

  /// <summary>A point in the machine, turned about x (coins lie flat at -90).</summary>
  private static Transform place(string name, float x, float y, float z, float angle_x) {
    Transform t = Levels.Obj(name).transform;
    t.position = new Vector3(x, y, z);
    t.eulerAngles = new Vector3(angle_x, 0f, 0f);
    return t;
  }

  /// <summary>A panel of the interface, where the interface moves its camera to show it.</summary>
  private static GameObject panel(string name, float x, params Type[] components) {
    GameObject go = Levels.Obj(name, components);
    go.transform.position = new Vector3(x, 20f, 0f);
    return go;
  }

  /// <summary>A button a tap can hit: a box in front of the interface camera.</summary>
  private static GameObject button(GameObject parent, string name, float x, float y, float z) {
    GameObject go = child(parent, name, typeof(MeshRenderer), typeof(BoxCollider));
    go.transform.localPosition = new Vector3(x, y, z);
    go.GetComponent<BoxCollider>().size = new Vector3(1.5f, 0.8f, 0.2f);
    return go;
  }

  /// <summary>A HUD element riding on the interface camera, in its view plane.</summary>
  private static GameObject hud(GameObject ui_cam, string name, float x, float y) {
    GameObject go = child(ui_cam, name, typeof(MeshRenderer));
    go.transform.localPosition = new Vector3(x, y, 10f);
    return go;
  }
  private static TextMesh hud_text(GameObject ui_cam, string name, float x, float y) {
    TextMesh t = text(ui_cam, name);
    t.transform.localPosition = new Vector3(x, y, 10f);
    return t;
  }

  private static void trigger(GameObject go, Vector3 center, Vector3 size) {
    BoxCollider box = go.GetComponent<BoxCollider>();
    box.isTrigger = true;
    box.center = center;
    box.size = size;
  }
}
