/*
 * The machine levels' shop, ads and free-coins objects that the machine's own table (Machine.cs)
 * lacks, as their scenes hold them. Machine.cs makes the interface with the coin shop's buttons and
 * the Free Coins button. This table adds:
 * - with the selection screen's table too (ShopObjects), whichever level the run begins on: the
 *   billing object "IABAndroidManager" (InAppBilling, kept across levels: the scripts look it up by
 *   that name, and each machine's InAppBillingHelper points the game back at it with
 *   connect_references); "AdSystemForWorldTour": the ad profile and banner (AdSystemForWorldTour)
 *   and the incentivized rewards (IncentivizedRewards, IncentivizedRewardListener), kept, made once:
 *   each of them hears static events, so a second copy would pay every reward twice;
 *   "CoreTechJavascriptProxy", through which purchases and rewards credit coins and items, and
 *   "PopupMessage", which shows what they bring ("Purchase Cancelled", "+N Coins!").
 * - "CrossPromoManager": the cross promotion and its points handler, which it keeps itself (the
 *   selection screen's, when the run began there).
 * - "InAppBillingHelper", and "TapjoyAndroidManager": the legacy Tapjoy points script (TapjoyScript)
 *   on the object that the Prime31 plugin's native side answers, so the point total reaches
 *   Add_Free_Coins_To_Player.
 * - The pressed and released scales of the coin shop's buttons.
 */
using System;
using UnityEngine;

public static partial class Scenes {
  static partial void MachineShop(string level) {
    ShopObjects();
    Once("CrossPromoManager", typeof(CrossPromoManager), typeof(CrossPromoPointHandler));
    Levels.Obj("InAppBillingHelper", typeof(InAppBillingHelper));
    Levels.Obj("TapjoyAndroidManager", typeof(TapjoyScript));

    MachineUI.m_original_iap_scale = Vector3.one;
    MachineUI.m_pressed_iap_scale = new Vector3(0.9f, 0.9f, 0.9f);
  }

  /// <summary>What the selection screen and the machines both hold, whichever level the run begins on: the kept billing and ad objects (made once), the proxy and the PopupMessage.</summary>
  private static void ShopObjects() {
    Once("IABAndroidManager", typeof(InAppBilling), typeof(DoNotDestroy));
    Once("AdSystemForWorldTour", typeof(AdSystemForWorldTour), typeof(IncentivizedRewards), typeof(IncentivizedRewardListener), typeof(DoNotDestroy));
    Levels.Obj("CoreTechJavascriptProxy", typeof(CoreTechJavascriptProxy));
    Levels.Obj("PopupMessage", typeof(PopupMessage));
  }

  /// <summary>An object with these behaviours, unless one is kept from an earlier level.</summary>
  private static void Once(string name, params Type[] components) {
    if (GameObject.Find(name) == null) {
      Levels.Obj(name, components);
    }
  }
}
