/*
 * Stand-in for Unity's physics and cameras. The physics engine is not rebuilt: there are no
 * dynamics (no gravity, no collision response); a Rigidbody keeps its values and MovePosition moves
 * its transform. What the code relies on is real but simple: colliders are boxes (transform
 * position and scale, BoxCollider center and size, other colliders a unit box), Physics.Raycast
 * tests a ray against them, Host sends OnTriggerEnter when a body's collider comes to overlap a
 * trigger, and Camera maps screen pixels to rays (perspective, or orthographic).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  /// <summary>
  /// Gives components the physics and camera members the project calls, with colliders tested as
  /// boxes and cameras mapped against the whole screen.
  /// </summary>
  public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
  public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
  public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
  public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

  public class PhysicMaterial : Object {
    public float bounciness;
    public float dynamicFriction;
    public float staticFriction;
  }

  public class Collider : Component {
    private bool m_enabled = true;
    public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
    public bool isTrigger;
    public PhysicMaterial material;
    public PhysicMaterial sharedMaterial;

    public Rigidbody attachedRigidbody {
      get {
        for (Transform t = transform; t != null; t = t.parent) {
          Rigidbody r = t.GetComponent<Rigidbody>();
          if (r != null) {
            return r;
          }
        }
        return null;
      }
    }
    internal virtual Vector3 local_center { get { return Vector3.zero; } }
    internal virtual Vector3 local_size { get { return Vector3.one; } }

    /// <summary>The world-space box around the collider.</summary>
    public Bounds bounds {
      get {
        Vector3 c = local_center, h = local_size * 0.5f;
        Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
        for (int i = 0; i < 8; i++) {
          var corner = new Vector3(c.x + ((i & 1) == 0 ? -h.x : h.x), c.y + ((i & 2) == 0 ? -h.y : h.y), c.z + ((i & 4) == 0 ? -h.z : h.z));
          Vector3 w = transform.TransformPoint(corner);
          min = Vector3.Min(min, w);
          max = Vector3.Max(max, w);
        }
        var b = new Bounds();
        b.center = (min + max) * 0.5f;
        b.extents = (max - min) * 0.5f;
        return b;
      }
    }

    /// <summary>Intersects a world ray with the collider's box, in the collider's own space.</summary>
    public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
      hitInfo = new RaycastHit();
      Vector3 o = transform.InverseTransformPoint(ray.origin);
      Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
      Vector3 min = local_center - local_size * 0.5f, max = local_center + local_size * 0.5f;
      float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
      for (int i = 0; i < 3; i++) {
        if (Math.Abs(d[i]) < 1e-9f) {
          if (o[i] < min[i] || o[i] > max[i]) {
            return false;
          }
          continue;
        }
        float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
        t0 = Math.Max(t0, Math.Min(a, b));
        t1 = Math.Min(t1, Math.Max(a, b));
      }
      if (t1 < Math.Max(t0, 0f)) {
        return false;
      }
      Vector3 point = transform.TransformPoint(o + d * Math.Max(t0, 0f));
      float dist = Vector3.Distance(ray.origin, point);
      if (dist > distance) {
        return false;
      }
      // The hit normal is never set and stays zero, unlike Unity, which gives the surface normal
      // at the hit point.
      hitInfo.point = point;
      hitInfo.distance = dist;
      hitInfo.collider = this;
      return true;
    }
  }

  public class BoxCollider : Collider {
    public Vector3 center = Vector3.zero;
    public Vector3 size = Vector3.one;
    internal override Vector3 local_center { get { return center; } }
    internal override Vector3 local_size { get { return size; } }
  }
  /// <summary>
  /// Sphere, capsule and mesh colliders are hit as boxes here, and mesh ones as a unit box, unlike
  /// Unity, which tests their real shapes.
  /// </summary>
  public class SphereCollider : Collider {
    public Vector3 center = Vector3.zero;
    public float radius = 0.5f;
    internal override Vector3 local_center { get { return center; } }
    internal override Vector3 local_size { get { return Vector3.one * radius * 2f; } }
  }
  public class CapsuleCollider : Collider {
    public Vector3 center = Vector3.zero;
    public float radius = 0.5f;
    public float height = 2f;
    internal override Vector3 local_center { get { return center; } }
    internal override Vector3 local_size { get { return new Vector3(radius * 2f, height, radius * 2f); } }
  }
  public class MeshCollider : Collider {
    public bool convex;
  }

  public struct RaycastHit {
    public Vector3 point;
    public Vector3 normal;
    public float distance;
    public Collider collider { get; set; }
    public Transform transform { get { return collider == null ? null : collider.transform; } }
    public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
  }

  public class Rigidbody : Component {
    public float mass = 1f;
    public float drag;
    public float angularDrag = 0.05f;
    public Vector3 velocity;
    public Vector3 angularVelocity;
    public bool useGravity = true;
    public bool isKinematic;
    public bool freezeRotation;
    public bool detectCollisions = true;
    public RigidbodyConstraints constraints;
    public CollisionDetectionMode collisionDetectionMode;
    public RigidbodyInterpolation interpolation;
    public float maxAngularVelocity = 7f;
    public Vector3 centerOfMass;
    public int solverIterationCount = 6;
    public float sleepVelocity;
    public float sleepAngularVelocity;
    public bool useConeFriction;

    public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
    /// <summary>
    /// Moves the transform at once, unlike Unity, which moves the body during the next physics
    /// step.
    /// </summary>
    public void MovePosition(Vector3 p) { transform.position = p; }
    public void MoveRotation(Quaternion r) { transform.rotation = r; }
    public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
    /// <summary>
    /// Force and Impulse both add force / mass, and Acceleration adds force, with no time step,
    /// unlike Unity, where Force and Acceleration are scaled by the fixed time step. For example,
    /// force 10 and mass 2 in Force mode raise velocity by 5 here.
    /// </summary>
    public void AddForce(Vector3 force, ForceMode mode) {
      velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Acceleration ? force : force / mass;
    }
    public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
    public void AddTorque(Vector3 torque) { angularVelocity += torque / mass; }
    /// <summary>
    /// The mode is ignored, and torque is divided by mass rather than by the inertia tensor as in
    /// Unity.
    /// </summary>
    public void AddTorque(Vector3 torque, ForceMode mode) { AddTorque(torque); }
    public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }
    /// <summary>
    /// Empty in this stub, unlike Unity, which pushes the body away from the explosion.
    /// </summary>
    public void AddExplosionForce(float force, Vector3 position, float radius) { }
    public void Sleep() { velocity = angularVelocity = Vector3.zero; }
    public void WakeUp() { }
    public bool IsSleeping() { return velocity == Vector3.zero; }
  }

  public struct LayerMask {
    public int value;
    public static implicit operator int(LayerMask m) { return m.value; }
    public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    private static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
    public static int NameToLayer(string name) { return Array.IndexOf(s_names, name); }
    public static string LayerToName(int layer) { return layer >= 0 && layer < s_names.Length ? s_names[layer] : ""; }
  }

  public static class Physics {
    public const int DefaultRaycastLayers = -5;
    public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
    private static readonly HashSet<long> s_ignored = new HashSet<long>();

    private static IEnumerable<Collider> colliders(int mask) {
      return Host.scene_objects().Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
        .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
    }
    public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
    /// <summary>As Unity's, fills the hit only when the ray hits: a miss leaves the caller's as it was.</summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
      System.Runtime.CompilerServices.Unsafe.SkipInit(out hitInfo);
      RaycastHit best = new RaycastHit();
      bool found = false;
      foreach (Collider c in colliders(layerMask)) {
        if (c.Raycast(ray, out RaycastHit h, distance) && (!found || h.distance < best.distance)) {
          best = h;
          found = true;
        }
      }
      if (found) {
        hitInfo = best;
      }
      return found;
    }
    public static bool Raycast(Ray ray, float distance) { return Raycast(ray, out _, distance); }
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) {
      return Raycast(new Ray(origin, direction), out hitInfo, distance);
    }
    public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
      var hits = new List<RaycastHit>();
      foreach (Collider c in colliders(layerMask)) {
        if (c.Raycast(ray, out RaycastHit h, distance)) {
          hits.Add(h);
        }
      }
      return hits.OrderBy(h => h.distance).ToArray();
    }
    public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
    public static void IgnoreCollision(Collider a, Collider b, bool ignore) {
      if (a == null || b == null) {
        return;
      }
      long key = ((long) a.GetInstanceID() << 32) ^ (uint) b.GetInstanceID();
      if (ignore) {
        s_ignored.Add(key);
      } else {
        s_ignored.Remove(key);
      }
    }
    public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
  }

  public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

  public class Camera : Behaviour {
    public float fieldOfView = 60f;
    public float nearClipPlane = 0.3f;
    public float farClipPlane = 1000f;
    public bool orthographic;
    public float orthographicSize = 5f;
    public float depth;
    public int cullingMask = -1;
    public Color backgroundColor = Color.black;
    public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
    public Rect rect = new Rect(0, 0, 1, 1);

    public static Camera main {
      get {
        return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
      }
    }
    public static Camera[] allCameras {
      get {
        return Host.scene_objects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>())
          .Where(c => c.enabled).OrderBy(c => c.depth).ToArray();
      }
    }
    /// <summary>
    /// Uses the whole screen and ignores rect, unlike Unity, whose aspect and pixel size follow the
    /// camera's viewport rect.
    /// </summary>
    public float aspect { get { return (float) Screen.width / Screen.height; } }
    public float pixelWidth { get { return Screen.width; } }
    public float pixelHeight { get { return Screen.height; } }
    private float half_height { get { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

    public Ray ScreenPointToRay(Vector3 position) {
      float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
      float hh = half_height, hw = hh * aspect;
      if (orthographic) {
        return new Ray(transform.position + transform.rotation * new Vector3(nx * hw, ny * hh, 0f), transform.forward);
      }
      // Perspective rays start at the camera's position here, while Unity starts them on the near
      // clip plane.
      return new Ray(transform.position, transform.rotation * new Vector3(nx * hw, ny * hh, 1f));
    }
    public Vector3 WorldToScreenPoint(Vector3 position) {
      Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
      float hh = half_height, hw = hh * aspect;
      float nx, ny;
      if (orthographic) {
        nx = local.x / hw;
        ny = local.y / hh;
      } else {
        nx = local.x / (local.z * hw);
        ny = local.y / (local.z * hh);
      }
      return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
    }
    public Vector3 ScreenToWorldPoint(Vector3 position) {
      Ray r = ScreenPointToRay(position);
      float along = orthographic ? position.z : position.z / Vector3.Dot(r.direction, transform.forward);
      return r.GetPoint(along);
    }
    public Vector3 WorldToViewportPoint(Vector3 position) {
      Vector3 s = WorldToScreenPoint(position);
      return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
    }
    public Vector3 ViewportToWorldPoint(Vector3 position) {
      return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
    }
    public Ray ViewportPointToRay(Vector3 position) {
      return ScreenPointToRay(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
    }
    /// <summary>
    /// Empty in this stub, unlike Unity, which renders the camera.
    /// </summary>
    public void Render() { }
  }
}
