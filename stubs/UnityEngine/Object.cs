/*
 * Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
 * Behaviour, MonoBehaviour, Transform). The engine itself can't be had; this keeps the members the
 * project calls, with the behaviour its code relies on: destroyed objects compare equal to null,
 * Instantiate clones a GameObject with its children and components, messages are called by
 * reflection, and every live GameObject sits in Host's scene list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  /// <summary>
  /// Imitates the engine's object model and hands scene-wide work (registration, destruction,
  /// activation callbacks, messages, coroutines, invokes) to Host. Each GameObject keeps its
  /// components in one list, with its Transform attached first.
  /// </summary>
  public class Object {
    internal bool m_destroyed;
    private string m_name;

    public virtual string name {
      get { return m_name; }
      set { m_name = value; }
    }

    public HideFlags hideFlags { get; set; }

    public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    /// <summary>
    /// Instance IDs here are runtime hash codes, which two live objects can share, unlike Unity,
    /// where each object's instance ID is unique.
    /// </summary>
    public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
    public override int GetHashCode() { return GetInstanceID(); }
    public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_destroyed); }

    private static bool is_null(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
    public static bool operator ==(Object a, Object b) {
      if (is_null(a) || is_null(b)) {
        return is_null(a) && is_null(b);
      }
      return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public static implicit operator bool(Object o) { return !is_null(o); }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }
    public static void Destroy(Object obj, float t) {
      if (is_null(obj)) {
        return;
      }
      Host.schedule_destroy(obj, t);
    }
    public static void DestroyImmediate(Object obj) {
      if (!is_null(obj)) {
        Host.destroy_now(obj);
      }
    }
    public static void DontDestroyOnLoad(Object target) {
      GameObject go = target as GameObject ?? (target as Component)?.gameObject;
      if (go != null) {
        go.transform.root.gameObject.m_keep = true;
      }
    }

    public static Object Instantiate(Object original) {
      if (is_null(original)) {
        throw new ArgumentException("The Object you want to instantiate is null.");
      }
      if (original is GameObject go) {
        return go.clone(true);
      }
      if (original is Component c) {
        GameObject copy = c.gameObject.clone(true);
        int index = c.gameObject.m_components.IndexOf(c);
        return copy.m_components[index];
      }
      Object o = (Object) original.MemberwiseClone();
      o.name = original.name + "(Clone)";
      return o;
    }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
      Object o = Instantiate(original);
      Transform t = (o as GameObject)?.transform ?? (o as Component)?.transform;
      if (t != null) {
        t.position = position;
        t.rotation = rotation;
      }
      return o;
    }
    public static T Instantiate<T>(T original) where T : Object { return (T) Instantiate((Object) original); }

    public static Object FindObjectOfType(Type type) {
      return FindObjectsOfType(type).FirstOrDefault();
    }
    public static T FindObjectOfType<T>() where T : Object { return (T) FindObjectOfType(typeof(T)); }
    public static Object[] FindObjectsOfType(Type type) {
      var found = new List<Object>();
      foreach (GameObject go in Host.scene_objects()) {
        if (!go.activeInHierarchy) {
          continue;
        }
        if (type.IsInstanceOfType(go)) {
          found.Add(go);
        }
        found.AddRange(go.m_components.Where(c => type.IsInstanceOfType(c)));
      }
      return found.ToArray();
    }
    public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

    internal Object shallow_copy() { return (Object) MemberwiseClone(); }
  }

  public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
  public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
  public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
  public enum Space { World = 0, Self = 1 }

  public class Component : Object {
    internal GameObject m_game_object;

    public GameObject gameObject { get { return m_game_object; } }
    public Transform transform { get { return m_game_object.transform; } }
    public override string name { get { return m_game_object.name; } set { m_game_object.name = value; } }
    public string tag { get { return m_game_object.tag; } set { m_game_object.tag = value; } }
    public Renderer renderer { get { return GetComponent<Renderer>(); } }
    public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
    public Collider collider { get { return GetComponent<Collider>(); } }
    public Animation animation { get { return GetComponent<Animation>(); } }
    public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
    public AudioSource audio { get { return GetComponent<AudioSource>(); } }
    public Camera camera { get { return GetComponent<Camera>(); } }
    public Light light { get { return GetComponent<Light>(); } }
    public GUIText guiText { get { return GetComponent<GUIText>(); } }

    public Component GetComponent(Type type) { return m_game_object.GetComponent(type); }
    public T GetComponent<T>() where T : Component { return m_game_object.GetComponent<T>(); }
    public Component GetComponent(string type) { return m_game_object.GetComponent(type); }
    public Component GetComponentInChildren(Type type) { return m_game_object.GetComponentInChildren(type); }
    public T GetComponentInChildren<T>() where T : Component { return m_game_object.GetComponentInChildren<T>(); }
    public Component[] GetComponentsInChildren(Type type) { return m_game_object.GetComponentsInChildren(type); }
    public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_game_object.GetComponentsInChildren(type, includeInactive); }
    public T[] GetComponentsInChildren<T>() where T : Component { return m_game_object.GetComponentsInChildren<T>(); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_game_object.GetComponentsInChildren<T>(includeInactive); }
    public Component[] GetComponents(Type type) { return m_game_object.GetComponents(type); }
    public T[] GetComponents<T>() where T : Component { return m_game_object.GetComponents<T>(); }
    public bool CompareTag(string tag) { return m_game_object.CompareTag(tag); }

    public void SendMessage(string methodName) { m_game_object.SendMessage(methodName); }
    public void SendMessage(string methodName, object value) { m_game_object.SendMessage(methodName, value); }
    public void SendMessage(string methodName, SendMessageOptions options) { m_game_object.SendMessage(methodName, options); }
    public void SendMessage(string methodName, object value, SendMessageOptions options) { m_game_object.SendMessage(methodName, value, options); }
    public void BroadcastMessage(string methodName) { m_game_object.BroadcastMessage(methodName); }
    public void BroadcastMessage(string methodName, object parameter) { m_game_object.BroadcastMessage(methodName, parameter); }
    public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_game_object.BroadcastMessage(methodName, parameter, options); }
    /// <summary>
    /// The options argument is ignored and every object up the chain is sent the message with
    /// DontRequireReceiver, so no error is logged when nothing handles it, unlike Unity, which logs
    /// one under RequireReceiver, the default here.
    /// </summary>
    public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
      for (Transform t = transform; t != null; t = t.parent) {
        t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
      }
    }
  }

  public class Behaviour : Component {
    private bool m_enabled = true;
    public bool enabled {
      get { return m_enabled; }
      set {
        if (m_enabled == value) {
          return;
        }
        m_enabled = value;
        if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy && mb.m_awoken) {
          Host.send(mb, value ? "OnEnable" : "OnDisable");
        }
      }
    }
    public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
  }

  public class MonoBehaviour : Behaviour {
    internal bool m_awoken;
    internal bool m_started;

    public bool useGUILayout { get; set; }

    public Coroutine StartCoroutine(IEnumerator routine) { return Host.start_coroutine(this, routine, null); }
    public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
    public Coroutine StartCoroutine(string methodName, object value) {
      MethodInfo m = Host.find_method(GetType(), methodName, value == null ? 0 : 1);
      if (m == null) {
        Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
        return null;
      }
      object r = m.Invoke(this, value == null ? null : new object[] { value });
      return r is IEnumerator e ? Host.start_coroutine(this, e, methodName) : null;
    }
    public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
    public void StopCoroutine(string methodName) { Host.stop_coroutines(this, methodName); }
    public void StopCoroutine(IEnumerator routine) { Host.stop_coroutine(this, routine); }
    public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.m_done = true; } }
    public void StopAllCoroutines() { Host.stop_coroutines(this, null); }

    public void Invoke(string methodName, float time) { Host.invoke_later(this, methodName, time, -1f); }
    public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.invoke_later(this, methodName, time, repeatRate); }
    public void CancelInvoke() { Host.cancel_invoke(this, null); }
    public void CancelInvoke(string methodName) { Host.cancel_invoke(this, methodName); }
    public bool IsInvoking(string methodName) { return Host.is_invoking(this, methodName); }

    public static void print(object message) { Debug.Log(message); }
  }

  public sealed class GameObject : Object {
    internal readonly List<Component> m_components = new List<Component>();
    internal bool m_active_self = true;
    internal bool m_keep;
    internal bool m_asset;
    private readonly Transform m_transform;
    private string m_tag = "Untagged";

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, new Type[0]) { }
    public GameObject(string name, params Type[] components) {
      this.name = name;
      m_asset = Host.s_building_asset;
      m_transform = new Transform();
      attach(m_transform);
      Host.register(this);
      foreach (Type t in components) {
        AddComponent(t);
      }
    }

    public Transform transform { get { return m_transform; } }
    public GameObject gameObject { get { return this; } }
    public int layer { get; set; }
    public string tag {
      get { return m_tag; }
      set { m_tag = value; }
    }
    public bool activeSelf { get { return m_active_self; } }
    public bool activeInHierarchy {
      get {
        if (m_destroyed || !m_active_self) {
          return false;
        }
        Transform p = m_transform.parent;
        return p == null ? !m_asset : p.gameObject.activeInHierarchy;
      }
    }
    public bool active {
      get { return activeInHierarchy; }
      set { SetActive(value); }
    }
    public bool isStatic { get; set; }

    public Renderer renderer { get { return GetComponent<Renderer>(); } }
    public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
    public Collider collider { get { return GetComponent<Collider>(); } }
    public Animation animation { get { return GetComponent<Animation>(); } }
    public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
    public AudioSource audio { get { return GetComponent<AudioSource>(); } }
    public Camera camera { get { return GetComponent<Camera>(); } }
    public Light light { get { return GetComponent<Light>(); } }
    public GUIText guiText { get { return GetComponent<GUIText>(); } }

    internal void attach(Component c) {
      c.m_game_object = this;
      m_components.Add(c);
    }

    public Component AddComponent(Type componentType) {
      Component c = (Component) Activator.CreateInstance(componentType, true);
      attach(c);
      if (c is MonoBehaviour mb && activeInHierarchy) {
        Host.awake(mb);
      }
      return c;
    }
    public T AddComponent<T>() where T : Component { return (T) AddComponent(typeof(T)); }
    public Component AddComponent(string className) { return AddComponent(Host.find_type(className)); }

    public Component GetComponent(Type type) {
      return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
    }
    public T GetComponent<T>() where T : Component { return (T) GetComponent(typeof(T)); }
    public Component GetComponent(string type) {
      return m_components.FirstOrDefault(c => !c.m_destroyed && Host.type_named(c.GetType(), type));
    }
    public Component[] GetComponents(Type type) {
      return m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray();
    }
    public T[] GetComponents<T>() where T : Component { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
    public Component GetComponentInChildren(Type type) {
      return GetComponentsInChildren(type, false).FirstOrDefault();
    }
    public T GetComponentInChildren<T>() where T : Component { return (T) GetComponentInChildren(typeof(T)); }
    public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
    public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
      var found = new List<Component>();
      collect(type, includeInactive, found);
      return found.ToArray();
    }
    public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
      return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
    }
    private void collect(Type type, bool include_inactive, List<Component> found) {
      if (!include_inactive && !m_active_self) {
        return;
      }
      found.AddRange(GetComponents(type));
      foreach (Transform child in m_transform.m_children) {
        child.gameObject.collect(type, include_inactive, found);
      }
    }

    public bool CompareTag(string tag) { return m_tag == tag; }
    /// <summary>
    /// Empty in this stub: nothing is posed, unlike Unity, which samples the clip onto the object
    /// at the given time.
    /// </summary>
    public void SampleAnimation(AnimationClip clip, float time) { }

    public void SetActive(bool value) {
      if (m_active_self == value) {
        return;
      }
      bool was = activeInHierarchy;
      m_active_self = value;
      Host.active_changed(this, was);
    }
    public void SetActiveRecursively(bool state) {
      m_active_self = state;
      foreach (Transform child in m_transform.m_children.ToArray()) {
        child.gameObject.SetActiveRecursively(state);
      }
      if (state) {
        Host.active_changed(this, false);
      }
    }

    public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
    public void SendMessage(string methodName, object value, SendMessageOptions options) {
      bool received = false;
      foreach (Component c in m_components.ToArray()) {
        if (c is MonoBehaviour mb && !mb.m_destroyed) {
          received |= Host.send(mb, methodName, value);
        }
      }
      if (!received && options == SendMessageOptions.RequireReceiver) {
        Debug.LogError("SendMessage " + methodName + " has no receiver!");
      }
    }
    public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
    public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
    /// <summary>
    /// The options argument is ignored and a missing receiver is never reported, unlike Unity,
    /// which logs an error under RequireReceiver.
    /// </summary>
    public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
      SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
      foreach (Transform child in m_transform.m_children.ToArray()) {
        if (child.gameObject.activeInHierarchy) {
          child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
      }
    }

    public static GameObject Find(string name) {
      if (name == null) {
        return null;
      }
      if (name.Contains("/")) {
        string[] path = name.Trim('/').Split('/');
        foreach (GameObject root in Host.scene_objects().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == path[0])) {
          Transform t = root.transform.Find(string.Join("/", path.Skip(1)));
          if (path.Length == 1) {
            return root;
          }
          if (t != null && t.gameObject.activeInHierarchy) {
            return t.gameObject;
          }
        }
        return null;
      }
      return Host.scene_objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }
    public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
    public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
    public static GameObject[] FindGameObjectsWithTag(string tag) {
      return Host.scene_objects().Where(g => g.m_tag == tag && g.activeInHierarchy).ToArray();
    }
    /// <summary>
    /// Every primitive gets a BoxCollider and no mesh is assigned, unlike Unity, which gives
    /// spheres and capsules a matching collider, planes and quads a MeshCollider, and fills the
    /// MeshFilter with the shape's mesh.
    /// </summary>
    public static GameObject CreatePrimitive(PrimitiveType type) {
      var go = new GameObject(type.ToString());
      go.AddComponent<MeshFilter>();
      go.AddComponent<MeshRenderer>();
      go.AddComponent<BoxCollider>();
      return go;
    }

    internal GameObject clone(bool root) {
      var map = new Dictionary<Object, Object>();
      GameObject copy = clone_into(map, null);
      copy.name = name + "(Clone)";
      foreach (var pair in map) {
        if (pair.Value is Component c) {
          Host.remap_fields(c, map);
        }
      }
      Host.instantiated(copy);
      return copy;
    }
    private GameObject clone_into(Dictionary<Object, Object> map, Transform parent) {
      bool was = Host.s_building_asset;
      Host.s_building_asset = false;
      var copy = new GameObject(name);
      Host.s_building_asset = was;
      copy.m_tag = m_tag;
      copy.layer = layer;
      copy.m_active_self = m_active_self;
      copy.isStatic = isStatic;
      map[this] = copy;
      copy.m_transform.copy_from(m_transform);
      map[m_transform] = copy.m_transform;
      if (parent != null) {
        copy.m_transform.set_parent_raw(parent);
      }
      foreach (Component c in m_components) {
        if (c is Transform || c.m_destroyed) {
          continue;
        }
        Component cc = (Component) c.shallow_copy();
        if (cc is MonoBehaviour mb) {
          mb.m_awoken = false;
          mb.m_started = false;
        }
        Host.reset_clone(cc);
        copy.attach(cc);
        map[c] = cc;
      }
      foreach (Transform child in m_transform.m_children) {
        child.gameObject.clone_into(map, copy.m_transform);
      }
      return copy;
    }
  }
}
