/*
 * Stands in for the Leanplum A/B testing and analytics SDK (namespace LeanplumSDK: Leanplum and
 * Var<T>). Each call is recorded in SdkCalls.All and nothing is sent. No test variants come from a
 * server: every variable keeps the default it was defined with. Start succeeds at once: it fires
 * Started(true), then VariablesChangedAndNoDownloadsPending.
 */
using System;
using System.Collections.Generic;
using SdkStandIns;

namespace LeanplumSDK {
  public static class Leanplum {
    public static event Action<bool> Started;
    public static event Action VariablesChangedAndNoDownloadsPending;

    public static bool HasStarted { get; private set; }

    public static void SetAppVersion(string version) {
      SdkCalls.record("Leanplum", "SetAppVersion", version);
    }

    public static void SetDeviceId(string deviceId) {
      SdkCalls.record("Leanplum", "SetDeviceId", deviceId);
    }

    public static void SetAppIdForDevelopmentMode(string appId, string accessKey) {
      SdkCalls.record("Leanplum", "SetAppIdForDevelopmentMode", appId, accessKey);
    }

    public static void SetAppIdForProductionMode(string appId, string accessKey) {
      SdkCalls.record("Leanplum", "SetAppIdForProductionMode", appId, accessKey);
    }

    /// <summary>
    /// Start fires Started(true) and then VariablesChangedAndNoDownloadsPending synchronously,
    /// before it returns, and contacts no server; the real SDK raises them only after its server
    /// answers, so here a handler added after Start never runs.
    /// </summary>
    public static void Start(string userId, IDictionary<string, object> attributes) {
      SdkCalls.record("Leanplum", "Start", userId, attributes);
      HasStarted = true;
      if (Started != null) {
        Started(true);
      }
      if (VariablesChangedAndNoDownloadsPending != null) {
        VariablesChangedAndNoDownloadsPending();
      }
    }

    public static void Track(string eventName) {
      SdkCalls.record("Leanplum", "Track", eventName);
    }

    public static void Track(string eventName, IDictionary<string, object> parameters) {
      SdkCalls.record("Leanplum", "Track", eventName, parameters);
    }

    public static void Track(string eventName, string info) {
      SdkCalls.record("Leanplum", "Track", eventName, info);
    }

    public static void Track(string eventName, double value) {
      SdkCalls.record("Leanplum", "Track", eventName, value);
    }

    public static void Track(string eventName, double value, IDictionary<string, object> parameters) {
      SdkCalls.record("Leanplum", "Track", eventName, value, parameters);
    }

    public static void Track(string eventName, double value, string info) {
      SdkCalls.record("Leanplum", "Track", eventName, value, info);
    }

    public static void Track(string eventName, double value, string info, IDictionary<string, object> parameters) {
      SdkCalls.record("Leanplum", "Track", eventName, value, info, parameters);
    }

    public static void TrackGooglePlayPurchase(string item, long priceMicros, string currencyCode, string purchaseData, string dataSignature, IDictionary<string, object> parameters) {
      SdkCalls.record("Leanplum", "TrackGooglePlayPurchase", item, priceMicros, currencyCode, purchaseData, dataSignature, parameters);
    }

    public static void AdvanceTo(string state) {
      SdkCalls.record("Leanplum", "AdvanceTo", state);
    }

    public static void AdvanceTo(string state, IDictionary<string, object> parameters) {
      SdkCalls.record("Leanplum", "AdvanceTo", state, parameters);
    }

    public static void AdvanceTo(string state, string info) {
      SdkCalls.record("Leanplum", "AdvanceTo", state, info);
    }

    public static void AdvanceTo(string state, string info, IDictionary<string, object> parameters) {
      SdkCalls.record("Leanplum", "AdvanceTo", state, info, parameters);
    }

    public static void PauseState() {
      SdkCalls.record("Leanplum", "PauseState");
    }

    public static void ResumeState() {
      SdkCalls.record("Leanplum", "ResumeState");
    }

    internal static void reset_stand_in() {
      HasStarted = false;
      Started = null;
      VariablesChangedAndNoDownloadsPending = null;
    }
  }

  /// <summary>A variable whose value the A/B test may set; here it is always its default.</summary>
  public class Var<T> {
    private readonly T m_default_value;

    private Var(T defaultValue) {
      m_default_value = defaultValue;
    }

    /// <summary>
    /// Value always returns the default given at definition; the real SDK can replace it with the
    /// variant the server assigns once Start finishes.
    /// </summary>
    public T Value {
      get { return m_default_value; }
    }

    public static Var<U> Define<U>(string name, U defaultValue) {
      SdkCalls.record("Leanplum", "Var.Define", name, defaultValue);
      return new Var<U>(defaultValue);
    }

    /// <summary>An asset bundle variable; no bundle is loaded here, so its value is the type's default.</summary>
    public static Var<T> DefineAssetBundle(string name, bool realtimeUpdating, string iosBundleName, string androidBundleName, string standaloneBundleName) {
      SdkCalls.record("Leanplum", "Var.DefineAssetBundle", name, realtimeUpdating, iosBundleName, androidBundleName, standaloneBundleName);
      return new Var<T>(default(T));
    }
  }
}
