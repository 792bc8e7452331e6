/*
 * Stands in for the Prime31 Google Play In-App Billing plugin: GoogleIAB (the calls), GoogleIABManager
 * (the object that receives the native callbacks and raises the events) and the records
 * GooglePurchase and GoogleSkuInfo. Billing is supported; an inventory query answers the SKUs asked
 * with no price and the purchases owned (none at first); a purchase request answers through
 * GoogleIAB.purchaseAnswer, which by default reports the purchase cancelled. A purchase that the
 * manager receives as succeeded is owned until it is consumed.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using SdkStandIns;
using UnityEngine;

public class GooglePurchase {
  public string orderId { get; set; }
  public string packageName { get; set; }
  public string productId { get; set; }
  public long purchaseTime { get; set; }
  public string purchaseToken { get; set; }
  public string signature { get; set; }
}

public class GoogleSkuInfo {
  public string productId { get; set; }
  public string price { get; set; }
  public long priceAmountMicros { get; set; }
  public string priceCurrencyCode { get; set; }
}

public static class GoogleIAB {
  private const string MANAGER_OBJECT_NAME = "GoogleIABManager";
  private const string CANCELLED_MESSAGE = "User cancelled the purchase (response: -1005)";

  /// <summary>The store's answer to purchaseProduct(sku); tests may replace it. By default the purchase is cancelled.</summary>
  public static Action<string> purchaseAnswer = answer_cancelled;

  /// <summary>Purchases received as succeeded and not consumed yet.</summary>
  public static readonly List<GooglePurchase> ownedPurchases = new List<GooglePurchase>();

  public static void init(string publicKey) {
    SdkCalls.record("GoogleIAB", "init", publicKey);
    NativeSide.answer(manager(), "billingSupported", string.Empty);
  }

  public static void queryInventory(string[] skus) {
    SdkCalls.record("GoogleIAB", "queryInventory", (object) skus);
    var sku_infos = new List<GoogleSkuInfo>();
    foreach (string sku in skus) {
      sku_infos.Add(new GoogleSkuInfo { productId = sku, price = string.Empty, priceAmountMicros = 0, priceCurrencyCode = string.Empty });
    }
    var inventory = new Dictionary<string, object> { { "purchases", ownedPurchases }, { "skus", sku_infos } };
    NativeSide.answer(manager(), "queryInventorySucceeded", JsonSerializer.Serialize(inventory));
  }

  public static void purchaseProduct(string sku) {
    SdkCalls.record("GoogleIAB", "purchaseProduct", sku);
    purchaseAnswer(sku);
  }

  public static void consumeProduct(string sku) {
    SdkCalls.record("GoogleIAB", "consumeProduct", sku);
    answer_consume(sku);
  }

  public static void consumeProducts(string[] skus) {
    SdkCalls.record("GoogleIAB", "consumeProducts", (object) skus);
    foreach (string sku in skus) {
      answer_consume(sku);
    }
  }

  /// <summary>The manager that receives this plugin's native callbacks.</summary>
  internal static GoogleIABManager manager() {
    return NativeSide.manager<GoogleIABManager>(MANAGER_OBJECT_NAME);
  }

  private static void answer_cancelled(string sku) {
    NativeSide.answer(manager(), "purchaseFailed", CANCELLED_MESSAGE);
  }

  private static void answer_consume(string sku) {
    GooglePurchase purchase = ownedPurchases.Find(p => p.productId == sku);
    if (purchase == null) {
      NativeSide.answer(manager(), "consumePurchaseFailed", "Item not owned: " + sku);
      return;
    }
    ownedPurchases.Remove(purchase);
    NativeSide.answer(manager(), "consumePurchaseSucceeded", JsonSerializer.Serialize(purchase));
  }

  internal static void reset_stand_in() {
    purchaseAnswer = answer_cancelled;
    ownedPurchases.Clear();
  }
}

/// <summary>Receives the native callbacks (UnitySendMessage on the GameObject "GoogleIABManager") and raises the events.</summary>
public class GoogleIABManager : MonoBehaviour {
  public static event Action billingSupportedEvent;
  public static event Action<string> billingNotSupportedEvent;
  public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
  public static event Action<string> queryInventoryFailedEvent;
  public static event Action<GooglePurchase> purchaseSucceededEvent;
  public static event Action<string> purchaseFailedEvent;
  public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
  public static event Action<string> consumePurchaseFailedEvent;

  private class Inventory {
    public List<GooglePurchase> purchases { get; set; }
    public List<GoogleSkuInfo> skus { get; set; }
  }

  public void billingSupported(string empty) {
    if (billingSupportedEvent != null) {
      billingSupportedEvent();
    }
  }

  public void billingNotSupported(string error) {
    if (billingNotSupportedEvent != null) {
      billingNotSupportedEvent(error);
    }
  }

  /// <summary>json: {"purchases": [GooglePurchase...], "skus": [GoogleSkuInfo...]}</summary>
  public void queryInventorySucceeded(string json) {
    Inventory inventory = JsonSerializer.Deserialize<Inventory>(json);
    if (queryInventorySucceededEvent != null) {
      queryInventorySucceededEvent(inventory.purchases ?? new List<GooglePurchase>(), inventory.skus ?? new List<GoogleSkuInfo>());
    }
  }

  public void queryInventoryFailed(string error) {
    if (queryInventoryFailedEvent != null) {
      queryInventoryFailedEvent(error);
    }
  }

  /// <summary>json: one GooglePurchase; the purchase is owned from now until it is consumed.</summary>
  public void purchaseSucceeded(string json) {
    GooglePurchase purchase = JsonSerializer.Deserialize<GooglePurchase>(json);
    GoogleIAB.ownedPurchases.Add(purchase);
    if (purchaseSucceededEvent != null) {
      purchaseSucceededEvent(purchase);
    }
  }

  public void purchaseFailed(string error) {
    if (purchaseFailedEvent != null) {
      purchaseFailedEvent(error);
    }
  }

  /// <summary>json: the consumed GooglePurchase.</summary>
  public void consumePurchaseSucceeded(string json) {
    GooglePurchase purchase = JsonSerializer.Deserialize<GooglePurchase>(json);
    if (consumePurchaseSucceededEvent != null) {
      consumePurchaseSucceededEvent(purchase);
    }
  }

  public void consumePurchaseFailed(string error) {
    if (consumePurchaseFailedEvent != null) {
      consumePurchaseFailedEvent(error);
    }
  }

  internal static void reset_stand_in() {
    billingSupportedEvent = null;
    billingNotSupportedEvent = null;
    queryInventorySucceededEvent = null;
    queryInventoryFailedEvent = null;
    purchaseSucceededEvent = null;
    purchaseFailedEvent = null;
    consumePurchaseSucceededEvent = null;
    consumePurchaseFailedEvent = null;
  }
}
