/*
 * Stand-in for the Unity player loop. Unity itself can't be had; Host keeps the scene (every live
 * GameObject), calls MonoBehaviour messages by reflection (private ones too), runs coroutines,
 * Invoke, deferred Destroy and level loads, and steps simulated time: each frame runs the fixed
 * steps (FixedUpdate, then trigger checks), Start for new behaviours, Update, coroutines, LateUpdate,
 * end-of-frame coroutines, destruction and a pending level load. The program that stands in for
 * the device (example/, tests) builds levels through LevelBuilder and queues input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public static class Host {
    /// <summary>Builds a level's objects by name, as its scene would; set by the program that hosts the player.</summary>
    public static Action<string> LevelBuilder;
    public const float FRAME_TIME = 1f / 30f;

    internal static bool s_building_asset;
    private static List<GameObject> s_objects = new List<GameObject>();
    private static List<MonoBehaviour> s_to_start = new List<MonoBehaviour>();
    private static List<Routine> s_routines = new List<Routine>();
    private static List<Invocation> s_invokes = new List<Invocation>();
    private static List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
    private static HashSet<long> s_trigger_pairs = new HashSet<long>();
    private static string s_pending_level;
    private static AsyncOperation s_pending_operation;
    private static float s_fixed_accumulator;
    private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

    public static bool QuitRequested { get; internal set; }
    public static bool InFixedUpdate { get; private set; }

    private class Routine {
      public MonoBehaviour owner;
      public Stack<IEnumerator> stack = new Stack<IEnumerator>();
      public IEnumerator root;
      public string name;
      public object wait;
      public float wait_until;
      public Coroutine handle;
    }
    private class Invocation {
      public MonoBehaviour owner;
      public string method;
      public float time;
      public float repeat;
    }

    /// <summary>Forgets every object and pending call, and resets time and input (a fresh player; PlayerPrefs stay as FilePath left them).</summary>
    public static void Reset() {
      // The old player's objects are gone with it, so singletons that still hold one see it destroyed.
      foreach (GameObject go in s_objects.Where(g => !g.m_asset)) {
        go.m_destroyed = true;
        go.m_components.ForEach(c => c.m_destroyed = true);
      }
      s_objects = new List<GameObject>();
      s_to_start.Clear();
      s_routines.Clear();
      s_invokes.Clear();
      s_destroy.Clear();
      s_trigger_pairs.Clear();
      s_pending_level = null;
      s_pending_operation = null;
      s_fixed_accumulator = 0f;
      QuitRequested = false;
      Time.reset();
      Input.reset();
      Application.s_loaded_level = "";
    }

    /// <summary>Creates the objects that build, kept out of the scene: a prefab or asset.</summary>
    public static T Asset<T>(Func<T> build) {
      bool was = s_building_asset;
      s_building_asset = true;
      try {
        return build();
      } finally {
        s_building_asset = was;
      }
    }

    /// <summary>Loads a level as Application.LoadLevel does, at once.</summary>
    public static void LoadLevel(string name) {
      Application.LoadLevel(name);
      load_pending_level();
    }

    /// <summary>Runs one frame of the player loop.</summary>
    public static void Frame() {
      // Each frame advances by the constant FRAME_TIME, whereas Unity measures the real time since
      // the previous frame.
      Time.begin_frame(FRAME_TIME);
      Input.begin_frame();
      s_fixed_accumulator += Time.deltaTime;
      while (s_fixed_accumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f) {
        s_fixed_accumulator -= Time.fixedDeltaTime;
        InFixedUpdate = true;
        foreach (MonoBehaviour mb in live_behaviours()) {
          if (mb.m_started) {
            send(mb, "FixedUpdate");
          }
        }
        InFixedUpdate = false;
        // The trigger check here only ever sends OnTriggerEnter, once per pair until the two stop
        // overlapping; Unity also sends OnTriggerStay and OnTriggerExit.
        check_triggers();
      }
      start_new();
      foreach (MonoBehaviour mb in live_behaviours()) {
        if (mb.m_started) {
          send(mb, "Update");
        }
      }
      foreach (GameObject go in s_objects.ToArray()) {
        if (!go.m_destroyed && go.activeInHierarchy) {
          foreach (Animation a in go.m_components.OfType<Animation>().ToArray()) {
            a.fire_events();
          }
        }
      }
      run_invokes();
      step_routines(false);
      foreach (MonoBehaviour mb in live_behaviours()) {
        if (mb.m_started) {
          send(mb, "LateUpdate");
        }
      }
      step_routines(true);
      run_destroys();
      // A level requested through LoadLevelAsync is loaded here at this same point as LoadLevel,
      // with its operation done at once; Unity loads it in the background over later frames.
      load_pending_level();
      Input.end_frame();
    }

    /// <summary>Runs frames until the given simulated seconds have passed or the player quits.</summary>
    public static void Run(float seconds) {
      float end = Time.realtimeSinceStartup + seconds;
      do {
        Frame();
      } while (Time.realtimeSinceStartup < end - 1e-4f && !QuitRequested);
    }

    /// <summary>Sends OnApplicationPause(paused) to every behaviour, disabled ones too, as the device does when the app goes to the background and back.</summary>
    public static void Pause(bool paused) {
      foreach (MonoBehaviour mb in live_behaviours(true)) {
        send(mb, "OnApplicationPause", paused);
      }
    }

    /// <summary>A callback from native code, as UnitySendMessage delivers it.</summary>
    public static void UnitySendMessage(string objectName, string methodName, string message) {
      GameObject go = GameObject.Find(objectName);
      if (go == null) {
        Debug.LogWarning("UnitySendMessage: no object named " + objectName);
        return;
      }
      go.SendMessage(methodName, message);
    }

    /// <summary>Sends OnApplicationQuit to every behaviour and ends the loop.</summary>
    public static void Quit() {
      if (QuitRequested) {
        return;
      }
      QuitRequested = true;
      foreach (MonoBehaviour mb in live_behaviours(true)) {
        send(mb, "OnApplicationQuit");
      }
      PlayerPrefs.Save();
    }

    internal static IEnumerable<GameObject> scene_objects() {
      return s_objects.Where(g => !g.m_destroyed && !g.m_asset).ToArray();
    }
    private static IEnumerable<MonoBehaviour> live_behaviours(bool disabled_too = false) {
      var list = new List<MonoBehaviour>();
      foreach (GameObject go in s_objects.ToArray()) {
        if (go.m_destroyed || !go.activeInHierarchy) {
          continue;
        }
        foreach (Component c in go.m_components.ToArray()) {
          if (c is MonoBehaviour mb && (mb.enabled || disabled_too) && !mb.m_destroyed) {
            list.Add(mb);
          }
        }
      }
      return list;
    }

    internal static void register(GameObject go) { s_objects.Add(go); }

    internal static void awake(MonoBehaviour mb) {
      if (mb.m_awoken) {
        return;
      }
      mb.m_awoken = true;
      send(mb, "Awake");
      if (!mb.m_destroyed && mb.enabled) {
        send(mb, "OnEnable");
      }
      s_to_start.Add(mb);
    }

    internal static void active_changed(GameObject go, bool was_active) {
      if (!was_active && go.activeInHierarchy) {
        foreach (Component c in go.GetComponentsInChildren(typeof(MonoBehaviour), false)) {
          MonoBehaviour mb = (MonoBehaviour) c;
          if (!mb.m_awoken) {
            awake(mb);
          } else if (mb.enabled) {
            send(mb, "OnEnable");
          }
        }
      } else if (was_active && !go.activeInHierarchy) {
        foreach (Component c in go.GetComponentsInChildren(typeof(MonoBehaviour), true)) {
          if (((MonoBehaviour) c).m_awoken) {
            send((MonoBehaviour) c, "OnDisable");
          }
          stop_coroutines((MonoBehaviour) c, null);
        }
      }
    }

    internal static void instantiated(GameObject root) {
      if (root.activeInHierarchy) {
        active_changed(root, false);
      }
    }

    private static void start_new() {
      while (s_to_start.Count > 0) {
        MonoBehaviour[] batch = s_to_start.ToArray();
        s_to_start.Clear();
        foreach (MonoBehaviour mb in batch) {
          if (mb.m_destroyed || mb.m_started) {
            continue;
          }
          if (!mb.enabled || !mb.gameObject.activeInHierarchy) {
            s_later.Add(mb);
            continue;
          }
          mb.m_started = true;
          send(mb, "Start");
        }
      }
      s_to_start.AddRange(s_later);
      s_later.Clear();
    }
    private static readonly List<MonoBehaviour> s_later = new List<MonoBehaviour>();

    internal static MethodInfo find_method(Type type, string name, int args) {
      string key = type.FullName + "." + name + "/" + args;
      if (s_methods.TryGetValue(key, out MethodInfo found)) {
        return found;
      }
      for (Type t = type; t != null && found == null; t = t.BaseType) {
        found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
          .Where(m => m.Name == name && m.GetParameters().Length == args).OrderBy(m => m.IsVirtual ? 1 : 0).FirstOrDefault();
      }
      s_methods[key] = found;
      return found;
    }

    /// <summary>Calls a message on a behaviour if it has one; an IEnumerator result runs as a coroutine.</summary>
    internal static bool send(MonoBehaviour mb, string name, object arg = null) {
      MethodInfo m = arg == null ? find_method(mb.GetType(), name, 0) ?? find_method(mb.GetType(), name, 1)
        : find_method(mb.GetType(), name, 1) ?? find_method(mb.GetType(), name, 0);
      if (m == null) {
        return false;
      }
      object[] args = null;
      if (m.GetParameters().Length == 1) {
        ParameterInfo p = m.GetParameters()[0];
        args = new[] { arg == null && p.IsOptional ? Type.Missing : convert(arg, p.ParameterType) };
      }
      try {
        object r = m.Invoke(m.IsStatic ? null : mb, args);
        if (r is IEnumerator e) {
          start_coroutine(mb, e, name);
        }
      } catch (TargetInvocationException ex) {
        Debug.LogException(ex.InnerException ?? ex);
      } catch (ArgumentException ex) {
        Debug.LogException(ex);
      }
      return true;
    }
    private static object convert(object arg, Type to) {
      if (arg == null || to.IsInstanceOfType(arg)) {
        return arg;
      }
      try {
        return Convert.ChangeType(arg, to);
      } catch (Exception) {
        return arg;
      }
    }

    private static bool s_scripts_loaded;
    internal static Type find_type(string name) {
      // Unity loads the game's script assemblies with the player; here they load when first used, so load them at the first lookup.
      if (!s_scripts_loaded) {
        s_scripts_loaded = true;
        foreach (string dll in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "Assembly-*.dll")) {
          AssemblyName an = AssemblyName.GetAssemblyName(dll);
          if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == an.Name)) {
            Assembly.Load(an);
          }
        }
      }
      foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
        Type t = a.GetType(name, false);
        if (t != null) {
          return t;
        }
      }
      foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
        Type[] types;
        try {
          types = a.GetTypes();
        } catch (ReflectionTypeLoadException e) {
          types = e.Types.Where(t => t != null).ToArray();
        }
        Type t = types.FirstOrDefault(x => x.Name == name);
        if (t != null) {
          return t;
        }
      }
      return null;
    }
    internal static bool type_named(Type t, string name) {
      for (; t != null; t = t.BaseType) {
        if (t.Name == name || t.FullName == name) {
          return true;
        }
      }
      return false;
    }

    // Coroutines
    internal static Coroutine start_coroutine(MonoBehaviour owner, IEnumerator e, string name) {
      if (e == null) {
        return null;
      }
      var r = new Routine { owner = owner, root = e, name = name, handle = new Coroutine() };
      r.stack.Push(e);
      if (!owner.gameObject.activeInHierarchy) {
        Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
        r.handle.m_done = true;
        return r.handle;
      }
      advance(r);
      if (!r.handle.m_done) {
        s_routines.Add(r);
      }
      return r.handle;
    }
    internal static void stop_coroutines(MonoBehaviour owner, string name) {
      foreach (Routine r in s_routines.Where(r => r.owner == (object) owner && (name == null || r.name == name)).ToArray()) {
        r.handle.m_done = true;
        s_routines.Remove(r);
      }
    }
    internal static void stop_coroutine(MonoBehaviour owner, IEnumerator e) {
      foreach (Routine r in s_routines.Where(r => r.owner == (object) owner && r.root == e).ToArray()) {
        r.handle.m_done = true;
        s_routines.Remove(r);
      }
    }
    private static bool ready(Routine r, bool end_of_frame) {
      object w = r.wait;
      if (w is WaitForEndOfFrame) {
        return end_of_frame;
      }
      if (end_of_frame) {
        return false;
      }
      if (w is WaitForSeconds) {
        return Time.time >= r.wait_until;
      }
      if (w is Coroutine c) {
        return c.m_done;
      }
      if (w is WWW www) {
        www.wait();
        return true;
      }
      if (w is AsyncOperation op) {
        return op.isDone;
      }
      // Anything not matched above, null and WaitForFixedUpdate included, resumes at the next
      // frame's step after Update; Unity resumes WaitForFixedUpdate after the fixed steps instead.
      return true;
    }
    private static void step_routines(bool end_of_frame) {
      foreach (Routine r in s_routines.ToArray()) {
        if (r.handle.m_done || !s_routines.Contains(r)) {
          continue;
        }
        if (r.owner.m_destroyed || !r.owner.gameObject.activeInHierarchy) {
          r.handle.m_done = true;
          s_routines.Remove(r);
          continue;
        }
        if (ready(r, end_of_frame)) {
          advance(r);
          if (r.handle.m_done) {
            s_routines.Remove(r);
          }
        }
      }
    }
    private static void advance(Routine r) {
      while (r.stack.Count > 0) {
        IEnumerator e = r.stack.Peek();
        bool more;
        try {
          more = e.MoveNext();
        } catch (Exception ex) {
          Debug.LogException(ex);
          more = false;
          r.stack.Clear();
          break;
        }
        if (!more) {
          r.stack.Pop();
          continue;
        }
        object w = e.Current;
        if (w is IEnumerator nested) {
          r.stack.Push(nested);
          continue;
        }
        r.wait = w;
        if (w is WaitForSeconds s) {
          r.wait_until = Time.time + s.m_seconds;
        }
        return;
      }
      r.handle.m_done = true;
    }

    // Invoke
    internal static void invoke_later(MonoBehaviour owner, string method, float time, float repeat) {
      s_invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, repeat = repeat });
    }
    internal static void cancel_invoke(MonoBehaviour owner, string method) {
      s_invokes.RemoveAll(i => i.owner == (object) owner && (method == null || i.method == method));
    }
    internal static bool is_invoking(MonoBehaviour owner, string method) {
      return s_invokes.Any(i => i.owner == (object) owner && i.method == method);
    }
    private static void run_invokes() {
      foreach (Invocation i in s_invokes.ToArray()) {
        if (i.owner.m_destroyed) {
          s_invokes.Remove(i);
          continue;
        }
        if (Time.time >= i.time && i.owner.gameObject.activeInHierarchy) {
          if (i.repeat > 0f) {
            i.time += i.repeat;
          } else {
            s_invokes.Remove(i);
          }
          send(i.owner, i.method);
        }
      }
    }

    // Destroy
    internal static void schedule_destroy(Object obj, float delay) {
      s_destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
    }
    private static void run_destroys() {
      foreach (var pair in s_destroy.ToArray()) {
        if (pair.Value <= Time.time) {
          s_destroy.Remove(pair);
          if (!pair.Key.m_destroyed) {
            destroy_now(pair.Key);
          }
        }
      }
    }
    internal static void destroy_now(Object obj) {
      if (obj is GameObject go) {
        foreach (Transform child in go.transform.m_children.ToArray()) {
          destroy_now(child.gameObject);
        }
        foreach (Component c in go.m_components.ToArray()) {
          destroy_component(c);
        }
        if (go.transform.m_parent != null) {
          go.transform.m_parent.m_children.Remove(go.transform);
        }
        go.m_destroyed = true;
        s_objects.Remove(go);
      } else if (obj is Transform t) {
        destroy_now(t.gameObject);
      } else if (obj is Component c) {
        destroy_component(c);
        c.gameObject.m_components.Remove(c);
      } else {
        obj.m_destroyed = true;
      }
    }
    private static void destroy_component(Component c) {
      if (c is MonoBehaviour mb) {
        stop_coroutines(mb, null);
        cancel_invoke(mb, null);
        if (mb.m_awoken) {
          if (mb.enabled && mb.gameObject.activeInHierarchy) {
            send(mb, "OnDisable");
          }
          send(mb, "OnDestroy");
        }
      }
      c.m_destroyed = true;
    }

    // Levels
    internal static void request_level(string name, AsyncOperation op) {
      s_pending_level = name;
      s_pending_operation = op;
    }
    private static void load_pending_level() {
      if (s_pending_level == null) {
        return;
      }
      string level = s_pending_level;
      AsyncOperation op = s_pending_operation;
      s_pending_level = null;
      s_pending_operation = null;
      foreach (GameObject go in s_objects.ToArray()) {
        if (!go.m_destroyed && !go.m_asset && go.transform.parent == null && !go.m_keep) {
          destroy_now(go);
        }
      }
      s_trigger_pairs.Clear();
      Application.s_loaded_level = level;
      Time.s_level_load_time = Time.time;
      if (LevelBuilder != null) {
        LevelBuilder(level);
      } else {
        Debug.LogWarning("No builder for level " + level);
      }
      foreach (MonoBehaviour mb in live_behaviours()) {
        // The index passed is Application.loadedLevel, -1 for a name outside Application's fixed
        // list, whereas Unity passes the scene's build index.
        send(mb, "OnLevelWasLoaded", Application.loadedLevel);
      }
      if (op != null) {
        op.m_done = true;
      }
    }

    // Physics: triggers
    private static void check_triggers() {
      var colliders = new List<Collider>();
      foreach (GameObject go in s_objects.ToArray()) {
        if (!go.m_destroyed && go.activeInHierarchy) {
          colliders.AddRange(go.m_components.OfType<Collider>().Where(c => c.enabled && !c.m_destroyed));
        }
      }
      var now = new HashSet<long>();
      foreach (Collider trigger in colliders.Where(c => c.isTrigger)) {
        foreach (Collider body in colliders) {
          // Here the second collider must itself have a Rigidbody, whereas Unity reports a trigger
          // contact when either of the two has one.
          if (body == trigger || body.attachedRigidbody == null) {
            continue;
          }
          // Overlap is tested on axis-aligned bounds, so shapes whose boxes meet count as
          // touching, whereas Unity tests the colliders' actual shapes.
          if (!trigger.bounds.Intersects(body.bounds)) {
            continue;
          }
          long key = ((long) trigger.GetInstanceID() << 32) ^ (uint) body.GetInstanceID();
          now.Add(key);
          if (s_trigger_pairs.Contains(key)) {
            continue;
          }
          trigger.gameObject.SendMessage("OnTriggerEnter", body, SendMessageOptions.DontRequireReceiver);
          if (!body.m_destroyed && body.gameObject != trigger.gameObject) {
            body.attachedRigidbody.gameObject.SendMessage("OnTriggerEnter", trigger, SendMessageOptions.DontRequireReceiver);
          }
        }
      }
      s_trigger_pairs = now;
    }

    // Instantiate support
    internal static void reset_clone(Component c) {
      if (c is Animation a) {
        a.reset_clone();
      } else if (c is Renderer r) {
        r.reset_clone();
      }
      // The clone's collections (lists, dictionaries, queues) are its own, as Unity builds them anew, not the original's.
      for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (f.FieldType.IsGenericType && !f.FieldType.IsInterface && f.FieldType.Namespace == "System.Collections.Generic" && f.GetValue(c) is IEnumerable items) {
            object comparer = f.FieldType.GetProperty("Comparer")?.GetValue(items);
            f.SetValue(c, comparer == null ? Activator.CreateInstance(f.FieldType, items) : Activator.CreateInstance(f.FieldType, items, comparer));
          }
        }
      }
    }
    internal static void remap_fields(Component c, Dictionary<Object, Object> map) {
      for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (typeof(Object).IsAssignableFrom(f.FieldType)) {
            if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) {
              f.SetValue(c, mapped);
            }
          } else if (f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType())) {
            if (f.GetValue(c) is System.Array arr) {
              var copy = (System.Array) arr.Clone();
              for (int i = 0; i < copy.Length; i++) {
                if (copy.GetValue(i) is Object o && map.TryGetValue(o, out Object mapped)) {
                  copy.SetValue(mapped, i);
                }
              }
              f.SetValue(c, copy);
            }
          }
        }
      }
    }
  }

  public class YieldInstruction { }
  public sealed class Coroutine : YieldInstruction {
    internal bool m_done;
  }
  public sealed class WaitForSeconds : YieldInstruction {
    internal float m_seconds;
    public WaitForSeconds(float seconds) { m_seconds = seconds; }
  }
  public sealed class WaitForEndOfFrame : YieldInstruction { }
  public sealed class WaitForFixedUpdate : YieldInstruction { }
  public class AsyncOperation : YieldInstruction {
    internal bool m_done;
    public bool isDone { get { return m_done; } }
    public float progress { get { return m_done ? 1f : 0.9f; } }
    /// <summary>
    /// Settable but never read here, whereas Unity holds the loaded level back from activating
    /// while it is false.
    /// </summary>
    public bool allowSceneActivation { get; set; } = true;
    public int priority { get; set; }
  }
}
