/*
 * Stands in for the legacy Prime31 Android in-app billing plugin (IABAndroid). Only the purchase
 * request is called. It answers through IABAndroid.purchaseAnswer, which by default cancels the
 * purchase; no code listens to this plugin's callbacks, so the cancel is only logged.
 */
using System;
using SdkStandIns;
using UnityEngine;

public static class IABAndroid {
  /// <summary>The store's answer to purchaseProduct(productId); tests may replace it. By default the purchase is cancelled.</summary>
  public static Action<string> purchaseAnswer = answer_cancelled;

  public static void purchaseProduct(string productId) {
    SdkCalls.record("IABAndroid", "purchaseProduct", productId);
    purchaseAnswer(productId);
  }

  private static void answer_cancelled(string productId) {
    Debug.Log("[SDK] IABAndroid: purchase of " + productId + " cancelled");
  }

  internal static void reset_stand_in() {
    purchaseAnswer = answer_cancelled;
  }
}
