/*
 * Stand-in for Unity's WWW and WWWForm, which make real HTTP requests here, and for the Android
 * bridge (AndroidJavaClass, AndroidJavaObject), which stands for the device: each call is logged
 * and returns the default of its type (for a Java object, a blank AndroidJavaObject); nothing calls back by itself (Host.UnitySendMessage delivers
 * a native callback when the hosting program asks).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
  public sealed class WWWForm {
    internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
    public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    public byte[] data {
      get {
        return Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
      }
    }
    public Dictionary<string, string> headers {
      get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
    }
  }

  public sealed class WWW : IDisposable {
    private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
    private readonly Task m_task;
    private byte[] m_bytes = new byte[0];
    private string m_error;
    private Dictionary<string, string> m_headers = new Dictionary<string, string>();

    public string url { get; private set; }

    public WWW(string url) : this(url, (byte[]) null, (Dictionary<string, string>) null) { }
    public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
    public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>) null) { }
    public WWW(string url, byte[] postData, Hashtable headers)
      : this(url, postData, headers == null ? null : headers.Keys.Cast<object>().ToDictionary(k => k.ToString(), k => Convert.ToString(headers[k]))) { }
    public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
      this.url = url;
      m_task = Task.Run(() => fetch(url, postData, headers));
    }

    private async Task fetch(string url, byte[] post, Dictionary<string, string> headers) {
      try {
        var request = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
        if (post != null) {
          request.Content = new ByteArrayContent(post);
        }
        if (headers != null) {
          foreach (var h in headers) {
            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null) {
              request.Content.Headers.Remove(h.Key);
              request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
          }
        }
        using (HttpResponseMessage response = await s_client.SendAsync(request)) {
          m_bytes = await response.Content.ReadAsByteArrayAsync();
          var hs = new Dictionary<string, string>();
          hs["STATUS"] = "HTTP/1.1 " + (int) response.StatusCode + " " + response.ReasonPhrase;
          foreach (var h in response.Headers.Concat(response.Content.Headers)) {
            hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
          }
          m_headers = hs;
          if (!response.IsSuccessStatusCode) {
            m_error = (int) response.StatusCode + " " + response.ReasonPhrase;
          }
        }
      } catch (Exception e) {
        m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
      }
    }

    /// <summary>Blocks until the request ends; the player loop calls it before resuming a coroutine that yields this request, so simulated time does not race the network.</summary>
    internal void wait() {
      try {
        m_task.Wait(TimeSpan.FromSeconds(30));
      } catch (AggregateException) {
      }
    }

    public bool isDone { get { return m_task.IsCompleted; } }
    /// <summary>
    /// Jumps from 0 to 1 here with no partial values, whereas Unity reports progress while
    /// downloading.
    /// </summary>
    public float progress { get { return isDone ? 1f : 0f; } }
    public string error { get { return isDone ? m_error : null; } }
    public byte[] bytes { get { return m_bytes; } }
    public string text { get { return isDone ? Encoding.UTF8.GetString(m_bytes) : ""; } }
    public Dictionary<string, string> responseHeaders { get { return m_headers; } }
    /// <summary>
    /// A new 1 by 1 texture whatever was downloaded, whereas Unity decodes the received image
    /// bytes.
    /// </summary>
    public Texture2D texture { get { return new Texture2D(1, 1); } }
    /// <summary>
    /// Empty here, whereas Unity's Dispose aborts a request still in progress.
    /// </summary>
    public void Dispose() { }
    public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
  }

  public class AndroidJavaObject : IDisposable {
    /// <summary>Every call made on the device, as "Class.method(args)", in order.</summary>
    public static readonly List<string> Calls = new List<string>();
    protected readonly string m_class;

    public AndroidJavaObject(string className, params object[] args) {
      m_class = className;
      log("new " + className, args);
    }
    protected AndroidJavaObject(string className, bool quiet) { m_class = className; }

    protected void log(string what, object[] args) {
      string line = what + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())) + ")";
      lock (Calls) {
        Calls.Add(line);
      }
      Debug.Log("Device: " + line);
    }

    private static T blank<T>(string what) {
      return typeof(T) == typeof(AndroidJavaObject) ? (T) (object) new AndroidJavaObject(what, true) : default(T);
    }
    public void Call(string methodName, params object[] args) { log(m_class + "." + methodName, args); }
    /// <summary>
    /// Returns the default of T, or a blank AndroidJavaObject, whereas Unity returns the Java
    /// method's actual result.
    /// </summary>
    public T Call<T>(string methodName, params object[] args) { log(m_class + "." + methodName, args); return blank<T>(m_class + "." + methodName); }
    public void CallStatic(string methodName, params object[] args) { log(m_class + "." + methodName, args); }
    public T CallStatic<T>(string methodName, params object[] args) { log(m_class + "." + methodName, args); return blank<T>(m_class + "." + methodName); }
    public T Get<T>(string fieldName) { log(m_class + ".get " + fieldName, null); return blank<T>(m_class + "." + fieldName); }
    public T GetStatic<T>(string fieldName) { log(m_class + ".get " + fieldName, null); return blank<T>(m_class + "." + fieldName); }
    public void Set<T>(string fieldName, T val) { log(m_class + ".set " + fieldName, new object[] { val }); }
    public void SetStatic<T>(string fieldName, T val) { log(m_class + ".set " + fieldName, new object[] { val }); }
    /// <summary>
    /// Zero here, whereas Unity returns the JNI reference of the Java object.
    /// </summary>
    public IntPtr GetRawObject() { return IntPtr.Zero; }
    public IntPtr GetRawClass() { return IntPtr.Zero; }
    public void Dispose() { }
  }

  public class AndroidJavaClass : AndroidJavaObject {
    public AndroidJavaClass(string className) : base(className, true) { log("class " + className, null); }
  }

  public static class AndroidJNI {
    public static int AttachCurrentThread() { return 0; }
    public static int DetachCurrentThread() { return 0; }
  }
}
