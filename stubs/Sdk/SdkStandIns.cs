/*
 * Stands in for the device side of the third-party SDKs in this folder: no SDK is rebuilt. Each SDK
 * call is logged through Debug.Log and kept in SdkCalls.All, so tests can read what was given. An
 * SDK's answer comes as its native side sends it: a UnitySendMessage to the SDK's manager
 * GameObject on the next frame (NativeSide.answer).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SdkStandIns {
  /// <summary>One call that an SDK stand-in received.</summary>
  public sealed class SdkCall {
    public readonly string Sdk;
    public readonly string Method;
    public readonly object[] Args;

    public SdkCall(string sdk, string method, object[] args) {
      Sdk = sdk;
      Method = method;
      Args = args;
    }

    public override string ToString() {
      var parts = new List<string>();
      foreach (object arg in Args) {
        parts.Add(describe(arg));
      }
      return Sdk + "." + Method + "(" + string.Join(", ", parts) + ")";
    }

    private static string describe(object arg) {
      if (arg == null) {
        return "null";
      }
      if (arg is string) {
        return "\"" + arg + "\"";
      }
      var dictionary = arg as IDictionary;
      if (dictionary != null) {
        var pairs = new List<string>();
        foreach (DictionaryEntry entry in dictionary) {
          pairs.Add(entry.Key + ": " + describe(entry.Value));
        }
        return "{" + string.Join(", ", pairs) + "}";
      }
      var list = arg as IEnumerable;
      if (list != null) {
        var items = new List<string>();
        foreach (object item in list) {
          items.Add(describe(item));
        }
        return "[" + string.Join(", ", items) + "]";
      }
      return arg.ToString();
    }
  }

  /// <summary>The record of every SDK call, in order.</summary>
  public static class SdkCalls {
    public static readonly List<SdkCall> All = new List<SdkCall>();

    public static void record(string sdk, string method, params object[] args) {
      var call = new SdkCall(sdk, method, System.Array.ConvertAll(args ?? new object[0], snapshot));
      lock (All) {
        All.Add(call);
      }
      Debug.Log("[SDK] " + call);
    }

    /// <summary>A copy of a dictionary argument, as the SDK reads it at the call: callers reuse and clear theirs.</summary>
    private static object snapshot(object arg) {
      if (arg is Dictionary<string, string> strings) {
        return new Dictionary<string, string>(strings);
      }
      if (arg is IDictionary<string, object> objects) {
        return new Dictionary<string, object>(objects);
      }
      return arg;
    }

    /// <summary>Clears the record and puts every SDK stand-in back as it was before its first call.</summary>
    public static void Reset() {
      lock (All) {
        All.Clear();
      }
      GoogleIAB.reset_stand_in();
      GoogleIABManager.reset_stand_in();
      AmazonIAP.reset_stand_in();
      AmazonIAPManager.reset_stand_in();
      IABAndroid.reset_stand_in();
      TapjoyAndroid.reset_stand_in();
      TapjoyPlugin.reset_stand_in();
      LeanplumSDK.Leanplum.reset_stand_in();
    }
  }

  /// <summary>The device side: makes an SDK's manager object and sends its native callbacks.</summary>
  public static class NativeSide {
    /// <summary>The manager component on the GameObject of that name, made (and kept across loads) if missing.</summary>
    public static T manager<T>(string objectName) where T : MonoBehaviour {
      GameObject go = GameObject.Find(objectName);
      if (go == null) {
        go = new GameObject(objectName);
        Object.DontDestroyOnLoad(go);
      }
      T component = go.GetComponent<T>();
      if (component == null) {
        component = go.AddComponent<T>();
      }
      return component;
    }

    /// <summary>Sends UnitySendMessage(manager's object, method, message) on the next frame, as a native callback arrives.</summary>
    public static void answer(MonoBehaviour manager, string method, string message) {
      manager.StartCoroutine(deliver(manager.gameObject.name, method, message));
    }

    private static IEnumerator deliver(string objectName, string method, string message) {
      yield return null;
      Debug.Log("[SDK] native callback " + objectName + "." + method + "(\"" + message + "\")");
      Host.UnitySendMessage(objectName, method, message);
    }
  }
}
