/*
 * Stands in for the Tapjoy Unity plugin: TapjoyPlugin (the calls, and the component on the
 * GameObject "TapjoyPlugin" that receives the native callbacks), TapjoyEvent, ITapjoyEvent and
 * TapjoyEventRequest. Ads are not rebuilt: the offer wall and events show nothing and report
 * nothing by themselves. The points calls answer from TapjoyPlugin.tapPoints, the player's balance
 * on the server (0 unless something sets it): GetTapPoints reports it, SpendTapPoints takes from it.
 */
using System;
using System.Collections.Generic;
using SdkStandIns;
using UnityEngine;

public interface ITapjoyEvent {
  void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable);
  void SendEventFailed(TapjoyEvent tapjoyEvent, string error);
  void ContentIsReady(TapjoyEvent tapjoyEvent, int status);
  void ContentDidAppear(TapjoyEvent tapjoyEvent);
  void ContentDidDisappear(TapjoyEvent tapjoyEvent);
  void DidRequestAction(TapjoyEvent tapjoyEvent, TapjoyEventRequest request);
}

public class TapjoyEventRequest {
}

public class TapjoyEvent {
  private readonly string m_name;

  public TapjoyEvent(string eventName, ITapjoyEvent callback) {
    m_name = eventName;
    SdkCalls.record("TapjoyEvent", "new", eventName);
  }

  public void EnableAutoPresent(bool autoPresent) {
    SdkCalls.record("TapjoyEvent", "EnableAutoPresent", m_name, autoPresent);
  }

  public void Send() {
    SdkCalls.record("TapjoyEvent", "Send", m_name);
  }

  public void Show() {
    SdkCalls.record("TapjoyEvent", "Show", m_name);
  }
}

/// <summary>
/// The handlers of TapjoyPlugin.viewClosed. Their argument, the enum TapjoyViewType, is declared in the
/// project's own part, which is built after the stand-ins, so handlers are taken as plain delegates
/// (a method group converts to Delegate) and ViewClosed converts the native value to their enum.
/// </summary>
public sealed class TapjoyViewClosedHandlers {
  private readonly List<Delegate> m_handlers = new List<Delegate>();

  public static TapjoyViewClosedHandlers operator +(TapjoyViewClosedHandlers handlers, Delegate handler) {
    handlers = handlers ?? new TapjoyViewClosedHandlers();
    handlers.m_handlers.Add(handler);
    return handlers;
  }

  public static TapjoyViewClosedHandlers operator -(TapjoyViewClosedHandlers handlers, Delegate handler) {
    if (handlers != null) {
      handlers.m_handlers.Remove(handler);
    }
    return handlers;
  }

  internal void raise(string viewType) {
    foreach (Delegate handler in m_handlers.ToArray()) {
      Type type = handler.Method.GetParameters()[0].ParameterType;
      int number;
      object value = int.TryParse(viewType, out number) ? Enum.ToObject(type, number) : Enum.Parse(type, viewType);
      handler.DynamicInvoke(value);
    }
  }
}

public class TapjoyPlugin : MonoBehaviour {
  private const string MANAGER_OBJECT_NAME = "TapjoyPlugin";

  /// <summary>The player's point balance on the Tapjoy server.</summary>
  public static int tapPoints;

  public static event Action<int> getTapPointsSucceeded;
  public static event Action<int> spendTapPointsSucceeded;
  public static event Action spendTapPointsFailed;
  public static event Action showOffersFailed;
  public static TapjoyViewClosedHandlers viewClosed;

  public static void EnableLogging(bool enable) {
    SdkCalls.record("TapjoyPlugin", "EnableLogging", enable);
  }

  public static void RequestTapjoyConnect(string appId, string secretKey) {
    SdkCalls.record("TapjoyPlugin", "RequestTapjoyConnect", appId, secretKey);
    manager();
  }

  public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, string> flags) {
    SdkCalls.record("TapjoyPlugin", "RequestTapjoyConnect", appId, secretKey, flags);
    manager();
  }

  public static void GetTapPoints() {
    SdkCalls.record("TapjoyPlugin", "GetTapPoints");
    NativeSide.answer(manager(), "TapPointsLoaded", tapPoints.ToString());
  }

  /// <summary>The balance that the last points answer reported.</summary>
  public static int QueryTapPoints() {
    return s_reported_points;
  }

  public static void SpendTapPoints(int points) {
    SdkCalls.record("TapjoyPlugin", "SpendTapPoints", points);
    if (points > tapPoints) {
      NativeSide.answer(manager(), "TapPointsSpendError", "Not enough points: " + tapPoints);
      return;
    }
    tapPoints -= points;
    NativeSide.answer(manager(), "TapPointsSpent", tapPoints.ToString());
  }

  public static void ShowOffers() {
    SdkCalls.record("TapjoyPlugin", "ShowOffers");
  }

  private static int s_reported_points;

  private static TapjoyPlugin manager() {
    return NativeSide.manager<TapjoyPlugin>(MANAGER_OBJECT_NAME);
  }

  /// <summary>points: the balance, as text.</summary>
  public void TapPointsLoaded(string points) {
    s_reported_points = int.Parse(points);
    if (getTapPointsSucceeded != null) {
      getTapPointsSucceeded(s_reported_points);
    }
  }

  /// <summary>remaining: the balance after spending, as text.</summary>
  public void TapPointsSpent(string remaining) {
    s_reported_points = int.Parse(remaining);
    if (spendTapPointsSucceeded != null) {
      spendTapPointsSucceeded(s_reported_points);
    }
  }

  public void TapPointsSpendError(string error) {
    if (spendTapPointsFailed != null) {
      spendTapPointsFailed();
    }
  }

  public void ShowOffersError(string error) {
    if (showOffersFailed != null) {
      showOffersFailed();
    }
  }

  /// <summary>viewType: a TapjoyViewType, by name or number.</summary>
  public void ViewClosed(string viewType) {
    if (viewClosed != null) {
      viewClosed.raise(viewType);
    }
  }

  internal static void reset_stand_in() {
    tapPoints = 0;
    s_reported_points = 0;
    getTapPointsSucceeded = null;
    spendTapPointsSucceeded = null;
    spendTapPointsFailed = null;
    showOffersFailed = null;
    viewClosed = null;
  }
}
