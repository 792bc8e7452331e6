/*
 * Stand-in for Unity's Application, Time, Screen, Input, SystemInfo and Debug. Time is simulated
 * by Host's player loop; Input takes the touches and keys that the hosting program queues; Debug
 * writes each line to standard output with its level.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
  public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
  public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
  public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
  public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

  public static class Application {
    internal static string s_loaded_level = "";
    private static readonly List<string> s_levels = new List<string> { "GameSelection", "Loading", "China", "Japan", "Europe" };
    private static string s_persistent_path;

    /// <summary>
    /// Settable in this stub and Android unless set, whereas Unity's Application.platform is
    /// read-only and reports the platform the player actually runs on.
    /// </summary>
    public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
    /// <summary>
    /// Always false here, whereas Unity returns true while the game runs inside the editor.
    /// </summary>
    public static bool isEditor { get { return false; } }
    public static bool isPlaying { get { return true; } }
    public static bool isMobilePlatform { get { return true; } }
    public static bool runInBackground { get; set; }
    public static int targetFrameRate { get; set; }
    public static string unityVersion { get { return "4.6.0f3"; } }
    public static string loadedLevelName { get { return s_loaded_level; } }
    /// <summary>
    /// Gives the name's position in the fixed list above, so -1 for any other level name, whereas
    /// Unity gives the loaded scene's build index.
    /// </summary>
    public static int loadedLevel { get { return s_levels.IndexOf(s_loaded_level); } }
    public static int levelCount { get { return s_levels.Count; } }
    public static bool isLoadingLevel { get; internal set; }
    public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    public static string dataPath { get { return AppContext.BaseDirectory; } }
    public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
    public static string temporaryCachePath { get { return Path.GetTempPath(); } }
    public static string persistentDataPath {
      get {
        if (s_persistent_path == null) {
          // A new folder per process under the temporary directory, and settable; Unity's
          // persistentDataPath is read-only and stays the same across runs of the app.
          s_persistent_path = Path.Combine(Path.GetTempPath(), "player-data-" + Environment.ProcessId);
        }
        Directory.CreateDirectory(s_persistent_path);
        return s_persistent_path;
      }
      set { s_persistent_path = value; }
    }

    /// <summary>The URLs that OpenURL was asked to open, in order.</summary>
    public static readonly List<string> OpenedURLs = new List<string>();

    public static void LoadLevel(string name) {
      Debug.Log("Application.LoadLevel " + name);
      Host.request_level(name, null);
    }
    public static void LoadLevel(int index) { LoadLevel(s_levels[index]); }
    public static AsyncOperation LoadLevelAsync(string name) {
      Debug.Log("Application.LoadLevelAsync " + name);
      var op = new AsyncOperation();
      Host.request_level(name, op);
      return op;
    }
    /// <summary>
    /// Only logs and records the address, whereas Unity hands it to the system to open.
    /// </summary>
    public static void OpenURL(string url) {
      Debug.Log("Application.OpenURL " + url);
      OpenedURLs.Add(url);
    }
    public static void Quit() {
      Debug.Log("Application.Quit");
      Host.Quit();
    }
    /// <summary>
    /// Empty body here, whereas Unity saves an image of the screen under the given name.
    /// </summary>
    public static void CaptureScreenshot(string filename) { }
  }

  public static class Time {
    private static float s_time;
    private static float s_delta;
    private static float s_real;
    private static int s_frames;
    internal static float s_level_load_time;
    private static float s_time_scale = 1f;

    internal static void reset() {
      s_time = s_delta = s_real = s_level_load_time = 0f;
      s_frames = 0;
      s_time_scale = 1f;
      fixedDeltaTime = 0.02f;
    }
    internal static void begin_frame(float dt) {
      s_real += dt;
      s_delta = dt * s_time_scale;
      s_time += s_delta;
      s_frames++;
    }

    public static float time { get { return s_time; } }
    public static float deltaTime { get { return Host.InFixedUpdate ? fixedDeltaTime : s_delta; } }
    public static float smoothDeltaTime { get { return deltaTime; } }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    /// <summary>
    /// Equal to time here, whereas Unity's fixedTime advances only in fixedDeltaTime steps.
    /// </summary>
    public static float fixedTime { get { return s_time; } }
    public static float timeScale { get { return s_time_scale; } set { s_time_scale = value; } }
    public static float realtimeSinceStartup { get { return s_real; } }
    public static float timeSinceLevelLoad { get { return s_time - s_level_load_time; } }
    public static int frameCount { get { return s_frames; } }
  }

  public static class Screen {
    public static int width { get; set; } = 480;
    public static int height { get; set; } = 800;
    public static float dpi { get; set; } = 240f;
    public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    public static int sleepTimeout { get; set; }
    public static bool fullScreen { get; set; } = true;
    public static bool autorotateToPortrait { get; set; }
    public static bool autorotateToPortraitUpsideDown { get; set; }
    public static bool autorotateToLandscapeLeft { get; set; }
    public static bool autorotateToLandscapeRight { get; set; }
  }

  public static class SleepTimeout {
    public const int NeverSleep = -1;
    public const int SystemSetting = -2;
  }

  public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

  public struct Touch {
    public int fingerId { get; set; }
    public Vector2 position { get; set; }
    public Vector2 deltaPosition { get; set; }
    public float deltaTime { get; set; }
    public int tapCount { get; set; }
    public TouchPhase phase { get; set; }
  }

  public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319, Home = 278, Mouse0 = 323 }

  public static class Input {
    private static readonly Queue<Touch[]> s_queued = new Queue<Touch[]>();
    private static readonly Queue<KeyCode> s_keys = new Queue<KeyCode>();
    private static Touch[] s_touches = new Touch[0];
    private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
    private static bool s_mouse_down, s_mouse_up, s_mouse_held;

    internal static void reset() {
      s_queued.Clear();
      s_keys.Clear();
      s_touches = new Touch[0];
      s_down.Clear();
      s_mouse_down = s_mouse_up = s_mouse_held = false;
    }
    /// <summary>Queues the touches of one frame; each queued frame is seen by one player-loop frame.</summary>
    public static void QueueTouches(params Touch[] touches) { s_queued.Enqueue(touches); }
    /// <summary>Queues a key press, seen by GetKeyDown in the next frame.</summary>
    public static void QueueKey(KeyCode key) { s_keys.Enqueue(key); }
    public static bool HasQueuedInput { get { return s_queued.Count > 0 || s_keys.Count > 0; } }

    internal static void begin_frame() {
      s_touches = s_queued.Count > 0 ? s_queued.Dequeue() : new Touch[0];
      if (s_keys.Count > 0) {
        s_down.Add(s_keys.Dequeue());
      }
      s_mouse_down = s_mouse_up = false;
      foreach (Touch t in s_touches) {
        if (t.fingerId != 0) {
          continue;
        }
        mousePosition = t.position;
        if (t.phase == TouchPhase.Began) {
          s_mouse_down = true;
          s_mouse_held = true;
        } else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
          s_mouse_up = true;
          s_mouse_held = false;
        }
      }
    }
    internal static void end_frame() { s_down.Clear(); }

    public static Touch[] touches { get { return (Touch[]) s_touches.Clone(); } }
    public static int touchCount { get { return s_touches.Length; } }
    public static Touch GetTouch(int index) { return s_touches[index]; }
    public static bool multiTouchEnabled { get; set; } = true;
    public static Vector3 mousePosition { get; private set; }
    public static bool GetMouseButton(int button) { return button == 0 && s_mouse_held; }
    public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouse_down; }
    public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouse_up; }
    public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
    /// <summary>
    /// Same test as GetKeyDown, so true in the frame a queued key arrives; Unity's GetKeyUp is true
    /// in the frame the key is released.
    /// </summary>
    public static bool GetKeyUp(KeyCode key) { return s_down.Contains(key); }
    /// <summary>
    /// True only for the one frame after the key is dequeued, since nothing here tracks a held key;
    /// Unity's GetKey stays true while the key is held.
    /// </summary>
    public static bool GetKey(KeyCode key) { return s_down.Contains(key); }
    public static Vector3 acceleration { get { return new Vector3(0f, -1f, 0f); } }
  }

  public static class SystemInfo {
    public static string deviceUniqueIdentifier { get; set; } = "0123456789abcdef0123456789abcdef";
    public static string operatingSystem { get; set; } = "Android OS 4.4.2 / API-19";
    public static string deviceModel { get; set; } = "Generic Android";
    public static string deviceName { get; set; } = "android";
    public static int systemMemorySize { get { return 2048; } }
    public static int graphicsMemorySize { get { return 256; } }
    public static int processorCount { get { return Environment.ProcessorCount; } }
  }

  public static class Handheld {
    public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
  }

  public static class Debug {
    public static bool isDebugBuild { get; set; } = true;
    /// <summary>Where log lines go; standard output by default.</summary>
    public static TextWriter Out = Console.Out;

    private static void write(string level, object message) {
      lock (Out) {
        Out.WriteLine(level + ": " + (message == null ? "Null" : message.ToString()));
      }
    }
    public static void Log(object message) { write("Log", message); }
    public static void Log(object message, Object context) { write("Log", message); }
    public static void LogWarning(object message) { write("Warning", message); }
    public static void LogWarning(object message, Object context) { write("Warning", message); }
    public static void LogError(object message) { write("Error", message); }
    public static void LogError(object message, Object context) { write("Error", message); }
    public static void LogException(Exception exception) { write("Exception", exception); }
    public static void LogException(Exception exception, Object context) { write("Exception", exception); }
    public static void Assert(bool condition, string message) {
      if (!condition) {
        write("Assert", message);
      }
    }
    public static void Assert(bool condition) { Assert(condition, "Assertion failed"); }
    public static void Break() { }
    public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
  }
}
