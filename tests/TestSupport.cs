/*
 * What the tests share: they run one at a time, since the engine stand-in is one player with
 * static state, and each begins with a fresh player.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestSupport {
  /// <summary>Seeds PlayerPrefs: a string value as a string, any other as an int.</summary>
  public static void SetPrefs(params (string key, object value)[] prefs) {
    foreach (var p in prefs) {
      if (p.value is string s) {
        PlayerPrefs.SetString(p.key, s);
      } else {
        PlayerPrefs.SetInt(p.key, (int) p.value);
      }
    }
  }

  /// <summary>The text that the PopupMessage shows in one of its text objects.</summary>
  public static string Popup(string field) {
    return ((TextMesh) typeof(PopupMessage).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PopupMessage.get_instance())).text;
  }

  /// <summary>Sets a private static field, to reset a singleton between tests.</summary>
  public static void SetStatic(Type type, string field, object value) {
    type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
  }
}
