/*
 * Stands in for the Prime31 Flurry Analytics plugin for Android (FlurryAndroid). Each call is
 * recorded in SdkCalls.All and nothing is sent.
 */
using System.Collections.Generic;
using SdkStandIns;

public static class FlurryAndroid {
  public static void onStartSession(string apiKey) {
    SdkCalls.record("FlurryAndroid", "onStartSession", apiKey);
  }

  public static void onEndSession() {
    SdkCalls.record("FlurryAndroid", "onEndSession");
  }

  public static void logEvent(string eventName) {
    SdkCalls.record("FlurryAndroid", "logEvent", eventName);
  }

  public static void logEvent(string eventName, Dictionary<string, string> parameters) {
    SdkCalls.record("FlurryAndroid", "logEvent", eventName, parameters);
  }

  public static void onError(string errorId, string message, string errorClass) {
    SdkCalls.record("FlurryAndroid", "onError", errorId, message, errorClass);
  }
}
