/*
 * The machine levels' shop, ads and free-coins objects, as their scenes hold them:
 * - "IABAndroidManager": the billing script (InAppBilling), kept across levels: the scripts look it
 *   up by that name, and each level's InAppBillingHelper points the game back at it
 *   (connect_references), which only a kept object needs. Made in the first machine level played.
 * - "AdSystemForWorldTour": the ad profile and banner (AdSystemForWorldTour) and the incentivized
 *   rewards (IncentivizedRewards, IncentivizedRewardListener), kept, made once: each of them hears
 *   static events, so a second copy would pay every reward twice.
 * - "CrossPromoManager": the cross promotion and its points handler, which it keeps itself.
 * - "TapjoyAndroidManager": the legacy Tapjoy points script (TapjoyScript) on the object that the
 *   Prime31 plugin's native side answers, so the point total reaches Add_Free_Coins_To_Player.
 * - "CoreTechJavascriptProxy", through which purchases and rewards credit coins and items.
 * - The coin shop's buttons and the Free Coins button, on the in-game interface: the shop panel
 *   sits where the interface moves its camera for the shop (x = -10), the others on the machine
 *   view (x = 0).
 * Until the machine's own table is on this branch, a level without an in-game interface gets the
 * few machine objects these jobs run through (MachineStandIn below).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes {
  static partial void MachineShop(string level) {
    InGameUserInterfaceBehavior ui = Built<InGameUserInterfaceBehavior>() ?? MachineStandIn(level);

    Once("IABAndroidManager", typeof(InAppBilling), typeof(DoNotDestroy));
    Once("AdSystemForWorldTour", typeof(AdSystemForWorldTour), typeof(IncentivizedRewards), typeof(IncentivizedRewardListener), typeof(DoNotDestroy));
    Once("CrossPromoManager", typeof(CrossPromoManager), typeof(CrossPromoPointHandler));
    Once("InAppBillingHelper", typeof(InAppBillingHelper));
    Once("TapjoyAndroidManager", typeof(TapjoyScript));
    Once("CoreTechJavascriptProxy", typeof(CoreTechJavascriptProxy));

    ShopButton(ui, "OBJ_FREE_COINS", "FreeCoins", 2f, -4f);
    ShopButton(ui, "OBJ_B_IAP_OPEN_SHOP", "OpenCoinShop", -2f, -4f);
    ShopButton(ui, "OBJ_B_IAP_GET_COINS_LVL_1", "BuyCoins1", -12f, 2f);
    ShopButton(ui, "OBJ_B_IAP_GET_COINS_LVL_2", "BuyCoins2", -8f, 2f);
    ShopButton(ui, "OBJ_B_IAP_GET_COINS_LVL_3", "BuyCoins3", -12f, -1f);
    ShopButton(ui, "OBJ_B_IAP_GET_COINS_LVL_4", "BuyCoins4", -8f, -1f);
    ShopButton(ui, "OBJ_B_IAP_BACK", "CoinShopBack", -10f, -4f);
    ui.m_original_iap_scale = Vector3.one;
    ui.m_pressed_iap_scale = new Vector3(0.9f, 0.9f, 0.9f);
  }

  /// <summary>A button with a collider that a tap can hit, set on the interface's field unless the machine's table set it.</summary>
  private static void ShopButton(InGameUserInterfaceBehavior ui, string field, string name, float x, float y) {
    FieldInfo f = typeof(InGameUserInterfaceBehavior).GetField(field);
    if (f.GetValue(ui) as GameObject != null) {
      return;
    }
    GameObject button = Levels.Obj(name, typeof(BoxCollider));
    button.transform.position = new Vector3(x, y, 0f);
    button.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1f, 0.2f);
    f.SetValue(ui, button);
  }

  /// <summary>An object with these behaviours, unless one is kept from an earlier level or the machine's table built them.</summary>
  private static void Once(string name, params Type[] components) {
    if (GameObject.Find(name) == null && Built(components[0]) == null) {
      Levels.Obj(name, components);
    }
  }

  /// <summary>The first behaviour of that type among the objects built for this level so far.</summary>
  private static Component Built(Type type) {
    var built = (List<GameObject>) typeof(Levels).GetField("s_built", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    return built.Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
  }
  private static T Built<T>() where T : Component { return (T) Built(typeof(T)); }

  /// <summary>
  /// The machine objects the shop, ads and free coins run through, for a level that has no machine
  /// table yet: the interface and its camera, the game state, the player's pan, sound, popups and
  /// the unlocking manager (on the main camera, where the unlock popups look for it).
  /// </summary>
  private static InGameUserInterfaceBehavior MachineStandIn(string level) {
    GameObject cam = Levels.Obj("UI Camera", typeof(Camera), typeof(MachineUnlockingManager));
    cam.tag = "MainCamera";
    cam.transform.position = new Vector3(0f, 0f, -10f);
    Camera camera = cam.GetComponent<Camera>();
    camera.orthographic = true;
    camera.depth = 1f;
    // The game state wakes (the machine being played, the last game played) but stays inactive:
    // the machine it runs (spawner, collisions, progression...) is not built here.
    GameState state = Levels.Add<GameState>("GameState");
    Levels.Inactive(state.gameObject);
    Levels.Set(state, "game_type_passed_in", level);
    state.Awake();
    GameState.m_collision_handler = Levels.Add<MachineCollisionHandler>("MachineCollision");
    Levels.Add<Pan_Player>("Pan_Player");
    Levels.Add<Sound>("Sound");
    Levels.Add<PopupMessage>("PopupMessage");
    InGameUserInterfaceBehavior ui = Levels.Add<InGameUserInterfaceBehavior>("InGameUserInterface");
    ui.TRANS_CAMERA = cam.transform;
    ui.OBJ_UI_CAMERA = camera;
    return ui;
  }
}
