/*
 * Stands in for the Amazon In-App Purchasing plugin: AmazonIAP (the calls), AmazonIAPManager (the
 * object that receives the native callbacks and raises the events) and the records AmazonItem and
 * AmazonReceipt. The SDK reports itself available (not in sandbox mode) once its manager exists; an
 * item data request answers the SKUs asked, all available, with no price; the user id request
 * answers AmazonIAP.userId; a purchase request answers through AmazonIAP.purchaseAnswer, which by
 * default reports the purchase failed as cancelled.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using SdkStandIns;
using UnityEngine;

public class AmazonItem {
  public string sku { get; set; }
  public string price { get; set; }
}

public class AmazonReceipt {
  public string sku { get; set; }
  public string type { get; set; }
  public string token { get; set; }
}

public static class AmazonIAP {
  private const string MANAGER_OBJECT_NAME = "AmazonIAPManager";
  private const string CANCELLED_MESSAGE = "FAILED: the user cancelled the purchase";
  private const string DEFAULT_USER_ID = "local-user";

  /// <summary>The user id that initiateGetUserIdRequest answers.</summary>
  public static string userId = DEFAULT_USER_ID;

  /// <summary>The store's answer to initiatePurchaseRequest(sku); tests may replace it. By default the purchase is cancelled.</summary>
  public static Action<string> purchaseAnswer = answer_cancelled;

  public static void initiateItemDataRequest(string[] skus) {
    SdkCalls.record("AmazonIAP", "initiateItemDataRequest", (object) skus);
    var items = new List<AmazonItem>();
    foreach (string sku in skus) {
      items.Add(new AmazonItem { sku = sku, price = string.Empty });
    }
    var data = new Dictionary<string, object> { { "unavailableSkus", new List<string>() }, { "availableItems", items } };
    NativeSide.answer(manager(), "itemDataRequestFinished", JsonSerializer.Serialize(data));
  }

  public static void initiateGetUserIdRequest() {
    SdkCalls.record("AmazonIAP", "initiateGetUserIdRequest");
    NativeSide.answer(manager(), "onGetUserIdResponse", userId);
  }

  public static void initiatePurchaseRequest(string sku) {
    SdkCalls.record("AmazonIAP", "initiatePurchaseRequest", sku);
    purchaseAnswer(sku);
  }

  internal static AmazonIAPManager manager() {
    return NativeSide.manager<AmazonIAPManager>(MANAGER_OBJECT_NAME);
  }

  private static void answer_cancelled(string sku) {
    NativeSide.answer(manager(), "purchaseFailed", CANCELLED_MESSAGE);
  }

  internal static void reset_stand_in() {
    userId = DEFAULT_USER_ID;
    purchaseAnswer = answer_cancelled;
  }
}

/// <summary>Receives the native callbacks (UnitySendMessage on the GameObject "AmazonIAPManager") and raises the events.</summary>
public class AmazonIAPManager : MonoBehaviour {
  public static event Action<bool> onSdkAvailableEvent;
  public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
  public static event Action itemDataRequestFailedEvent;
  public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
  public static event Action<string> purchaseFailedEvent;
  public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
  public static event Action<string> onGetUserIdResponseEvent;

  private class ItemData {
    public List<string> unavailableSkus { get; set; }
    public List<AmazonItem> availableItems { get; set; }
  }

  private class PurchaseUpdates {
    public List<string> revokedSkus { get; set; }
    public List<AmazonReceipt> receipts { get; set; }
  }

  /// <summary>The SDK is available as soon as its manager exists.</summary>
  void Awake() {
    NativeSide.answer(this, "onSdkAvailable", "false");
  }

  /// <summary>isTestMode: "true" or "false" (sandbox mode).</summary>
  public void onSdkAvailable(string isTestMode) {
    if (onSdkAvailableEvent != null) {
      onSdkAvailableEvent(isTestMode == "true");
    }
  }

  /// <summary>json: {"unavailableSkus": [sku...], "availableItems": [AmazonItem...]}</summary>
  public void itemDataRequestFinished(string json) {
    ItemData data = JsonSerializer.Deserialize<ItemData>(json);
    if (itemDataRequestFinishedEvent != null) {
      itemDataRequestFinishedEvent(data.unavailableSkus ?? new List<string>(), data.availableItems ?? new List<AmazonItem>());
    }
  }

  public void itemDataRequestFailed(string empty) {
    if (itemDataRequestFailedEvent != null) {
      itemDataRequestFailedEvent();
    }
  }

  /// <summary>json: one AmazonReceipt.</summary>
  public void purchaseSuccessful(string json) {
    AmazonReceipt receipt = JsonSerializer.Deserialize<AmazonReceipt>(json);
    if (purchaseSuccessfulEvent != null) {
      purchaseSuccessfulEvent(receipt);
    }
  }

  public void purchaseFailed(string reason) {
    if (purchaseFailedEvent != null) {
      purchaseFailedEvent(reason);
    }
  }

  /// <summary>json: {"revokedSkus": [sku...], "receipts": [AmazonReceipt...]}</summary>
  public void purchaseUpdatesRequestSuccessful(string json) {
    PurchaseUpdates updates = JsonSerializer.Deserialize<PurchaseUpdates>(json);
    if (purchaseUpdatesRequestSuccessfulEvent != null) {
      purchaseUpdatesRequestSuccessfulEvent(updates.revokedSkus ?? new List<string>(), updates.receipts ?? new List<AmazonReceipt>());
    }
  }

  public void onGetUserIdResponse(string userId) {
    if (onGetUserIdResponseEvent != null) {
      onGetUserIdResponseEvent(userId);
    }
  }

  internal static void reset_stand_in() {
    onSdkAvailableEvent = null;
    itemDataRequestFinishedEvent = null;
    itemDataRequestFailedEvent = null;
    purchaseSuccessfulEvent = null;
    purchaseFailedEvent = null;
    purchaseUpdatesRequestSuccessfulEvent = null;
    onGetUserIdResponseEvent = null;
  }
}
