/*
 * Stands in for the legacy Prime31 Tapjoy plugin for Android (TapjoyAndroid, and TapjoyAndroidManager,
 * which receives its native callbacks). init puts the manager on the GameObject "TapjoyAndroidManager"
 * (made if missing). The offer wall shows nothing. getTapPoints answers the player's point total on
 * the server, TapjoyAndroid.tapPoints (0 unless something sets it), through the manager's callback
 * tapPointsReceived, which hands the total as an int to Add_Free_Coins_To_Player on the same
 * GameObject, the receiver that the game's points script has for it.
 */
using SdkStandIns;
using UnityEngine;

public static class TapjoyAndroid {
  private const string MANAGER_OBJECT_NAME = "TapjoyAndroidManager";

  /// <summary>The player's point total on the Tapjoy server.</summary>
  public static int tapPoints;

  public static void init(string appId, string secretKey) {
    SdkCalls.record("TapjoyAndroid", "init", appId, secretKey);
    manager();
  }

  public static void getTapPoints() {
    SdkCalls.record("TapjoyAndroid", "getTapPoints");
    NativeSide.answer(manager(), "tapPointsReceived", tapPoints.ToString());
  }

  public static void showOffers() {
    SdkCalls.record("TapjoyAndroid", "showOffers");
  }

  private static TapjoyAndroidManager manager() {
    return NativeSide.manager<TapjoyAndroidManager>(MANAGER_OBJECT_NAME);
  }

  internal static void reset_stand_in() {
    tapPoints = 0;
  }
}

/// <summary>Receives the native callbacks (UnitySendMessage on the GameObject "TapjoyAndroidManager").</summary>
public class TapjoyAndroidManager : MonoBehaviour {
  /// <summary>total: the point total on the server, as text.</summary>
  public void tapPointsReceived(string total) {
    gameObject.SendMessage("Add_Free_Coins_To_Player", int.Parse(total), SendMessageOptions.DontRequireReceiver);
  }
}
