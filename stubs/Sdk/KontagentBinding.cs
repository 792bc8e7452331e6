/*
 * Stands in for the Kontagent analytics plugin (KontagentBinding). Each call is recorded in
 * SdkCalls.All and nothing is sent.
 */
using System.Collections.Generic;
using SdkStandIns;

public static class KontagentBinding {
  public static void startSession(string apiKey, bool testMode, string senderId, bool firstRun, string apiUrl, string customId, string advertiserId, string facebookAppId = null, bool sendDeviceInformation = false) {
    SdkCalls.record("KontagentBinding", "startSession", apiKey, testMode, senderId, firstRun, apiUrl, customId, advertiserId, facebookAppId, sendDeviceInformation);
  }

  public static void stopSession() {
    SdkCalls.record("KontagentBinding", "stopSession");
  }

  public static void disableDebug() {
    SdkCalls.record("KontagentBinding", "disableDebug");
  }

  public static void changeMaxQueueSizeForSessionApiKey(int maxQueueSize, string apiKey) {
    SdkCalls.record("KontagentBinding", "changeMaxQueueSizeForSessionApiKey", maxQueueSize, apiKey);
  }

  public static void sendDeviceInformation(Dictionary<string, string> deviceInformation) {
    SdkCalls.record("KontagentBinding", "sendDeviceInformation", deviceInformation);
  }

  public static void customEvent(string eventName, Dictionary<string, string> parameters) {
    SdkCalls.record("KontagentBinding", "customEvent", eventName, parameters);
  }

  public static void revenueTracking(int value, Dictionary<string, string> parameters) {
    SdkCalls.record("KontagentBinding", "revenueTracking", value, parameters);
  }
}
