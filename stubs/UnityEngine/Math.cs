/*
 * Stand-in for Unity's math value types (Vector2, Vector3, Quaternion, Color, Rect, Ray, Plane,
 * Bounds) and the Mathf and Random helpers, with the arithmetic the project calls.
 */
using System;

namespace UnityEngine {
  [Serializable]
  public struct Vector2 {
    public float x;
    public float y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero { get { return new Vector2(0, 0); } }
    public static Vector2 one { get { return new Vector2(1, 1); } }
    public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }
    public float sqrMagnitude { get { return x * x + y * y; } }
    public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public float this[int i] { get { return i == 0 ? x : y; } set { if (i == 0) x = value; else y = value; } }
    public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
    public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
    public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
    public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
    public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
    public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    public static Vector2 operator *(float d, Vector2 a) { return a * d; }
    public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
    public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 1e-9f; }
    public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    public override bool Equals(object o) { return o is Vector2 v && x == v.x && y == v.y; }
    public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
    public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
  }

  [Serializable]
  public struct Vector3 {
    public float x;
    public float y;
    public float z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }
    public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    public static Vector3 up { get { return new Vector3(0, 1, 0); } }
    public static Vector3 down { get { return new Vector3(0, -1, 0); } }
    public static Vector3 right { get { return new Vector3(1, 0, 0); } }
    public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
    public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
    public static Vector3 back { get { return new Vector3(0, 0, -1); } }
    public float this[int i] {
      get { return i == 0 ? x : i == 1 ? y : z; }
      set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
    }
    public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
    public float sqrMagnitude { get { return x * x + y * y + z * z; } }
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public void Normalize() { this = normalized; }
    public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
    public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
    public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
    public static Vector3 Cross(Vector3 a, Vector3 b) {
      return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta) {
      Vector3 d = target - current;
      float m = d.magnitude;
      return m <= maxDelta || m == 0f ? target : current + d / m * maxDelta;
    }
    public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
    public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
    /// <summary>
    /// If either vector is zero, its normalized value is zero, the dot product is 0, and this
    /// returns 90 degrees, unlike Unity, which returns 0 for a zero-length input.
    /// </summary>
    public static float Angle(Vector3 from, Vector3 to) {
      return Mathf.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
    }
    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator *(float d, Vector3 a) { return a * d; }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-9f; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
    public override bool Equals(object o) { return o is Vector3 v && x == v.x && y == v.y && z == v.z; }
    public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
    public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
  }

  [Serializable]
  public struct Vector4 {
    public float x, y, z, w;
    public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
  }

  [Serializable]
  public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      Vector3 n = axis.normalized;
      float h = angle * Mathf.Deg2Rad * 0.5f;
      float s = Mathf.Sin(h);
      return new Quaternion(n.x * s, n.y * s, n.z * s, Mathf.Cos(h));
    }
    // Unity's order: z, then x, then y.
    public static Quaternion Euler(float x, float y, float z) {
      return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    }
    public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
    public Vector3 eulerAngles {
      get {
        Vector3 f = this * Vector3.forward;
        Vector3 u = this * Vector3.up;
        float yaw = Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg;
        float pitch = Mathf.Asin(Mathf.Clamp(-f.y, -1f, 1f)) * Mathf.Rad2Deg;
        Quaternion noroll = Euler(pitch, yaw, 0f);
        Vector3 u0 = noroll * Vector3.up;
        float roll = Vector3.Angle(u0, u);
        if (Vector3.Dot(Vector3.Cross(u0, u), f) < 0f) {
          roll = -roll;
        }
        return new Vector3(wrap(pitch), wrap(yaw), wrap(roll));
      }
      set { this = Euler(value); }
    }
    private static float wrap(float a) { a %= 360f; return a < 0f ? a + 360f : a; }
    public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
    public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
    /// <summary>
    /// The upwards argument is ignored here, and roll is always zero, so the result keeps the world
    /// up as its up axis; Unity turns the result about forward to line up with upwards.
    /// </summary>
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
      Vector3 f = forward.normalized;
      float yaw = Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg;
      float pitch = Mathf.Asin(Mathf.Clamp(-f.y, -1f, 1f)) * Mathf.Rad2Deg;
      return Euler(pitch, yaw, 0f);
    }
    /// <summary>
    /// This stub returns Lerp's normalized straight-line blend, unlike Unity's Slerp, which turns
    /// at a constant angular speed; halfway values agree, but values in between drift for large
    /// angles.
    /// </summary>
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return Lerp(a, b, t); }
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01(t);
      float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
      float s = dot < 0f ? -1f : 1f;
      var q = new Quaternion(a.x + (s * b.x - a.x) * t, a.y + (s * b.y - a.y) * t, a.z + (s * b.z - a.z) * t, a.w + (s * b.w - a.w) * t);
      float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
      return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
    }
    public static float Angle(Quaternion a, Quaternion b) {
      float dot = Mathf.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
      return Mathf.Acos(Mathf.Min(dot, 1f)) * 2f * Mathf.Rad2Deg;
    }
    public static Quaternion operator *(Quaternion a, Quaternion b) {
      return new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }
    public static Vector3 operator *(Quaternion q, Vector3 v) {
      var u = new Vector3(q.x, q.y, q.z);
      Vector3 t = 2f * Vector3.Cross(u, v);
      return v + q.w * t + Vector3.Cross(u, t);
    }
    public static bool operator ==(Quaternion a, Quaternion b) { return Angle(a, b) < 1e-3f; }
    public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
    public override bool Equals(object o) { return o is Quaternion q && q == this; }
    public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode() ^ w.GetHashCode(); }
  }

  [Serializable]
  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1f) { }
    public static Color black { get { return new Color(0, 0, 0, 1); } }
    public static Color white { get { return new Color(1, 1, 1, 1); } }
    public static Color red { get { return new Color(1, 0, 0, 1); } }
    public static Color green { get { return new Color(0, 1, 0, 1); } }
    public static Color blue { get { return new Color(0, 0, 1, 1); } }
    public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
    public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
    public static Color grey { get { return gray; } }
    public static Color clear { get { return new Color(0, 0, 0, 0); } }
    public static Color Lerp(Color a, Color b, float t) {
      t = Mathf.Clamp01(t);
      return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
    public static Color operator *(Color c, float d) { return new Color(c.r * d, c.g * d, c.b * d, c.a * d); }
    /// <summary>
    /// Channels must match exactly in this stub, unlike Unity, whose Color equality compares as a
    /// Vector4 and so allows a small tolerance.
    /// </summary>
    public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
    public static bool operator !=(Color x, Color y) { return !(x == y); }
    public override bool Equals(object o) { return o is Color c && c == this; }
    public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
    public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
  }

  [Serializable]
  public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public float xMin { get { return x; } }
    public float yMin { get { return y; } }
    public float xMax { get { return x + width; } }
    public float yMax { get { return y + height; } }
    public bool Contains(Vector2 p) { return p.x >= x && p.x < xMax && p.y >= y && p.y < yMax; }
    public bool Contains(Vector3 p) { return Contains((Vector2) p); }
  }

  public struct Ray {
    private Vector3 m_direction;
    public Vector3 origin;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_direction = direction.normalized; }
    public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
    public Vector3 GetPoint(float distance) { return origin + m_direction * distance; }
  }

  public struct Plane {
    public Vector3 normal;
    public float distance;
    public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
    public bool Raycast(Ray ray, out float enter) {
      float vdot = Vector3.Dot(ray.direction, normal);
      float ndot = -Vector3.Dot(ray.origin, normal) - distance;
      if (Mathf.Approximately(vdot, 0f)) {
        enter = 0f;
        return false;
      }
      enter = ndot / vdot;
      return enter > 0f;
    }
  }

  public struct Bounds {
    public Vector3 center;
    public Vector3 extents;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
    public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
    public Vector3 min { get { return center - extents; } }
    public Vector3 max { get { return center + extents; } }
    public bool Contains(Vector3 p) {
      return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
    }
    public bool Intersects(Bounds o) {
      return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
    }
  }

  public static class Mathf {
    public const float PI = (float) Math.PI;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    public const float Infinity = float.PositiveInfinity;
    public const float Epsilon = float.Epsilon;
    public static float Abs(float f) { return Math.Abs(f); }
    public static int Abs(int i) { return Math.Abs(i); }
    public static float Sin(float f) { return (float) Math.Sin(f); }
    public static float Cos(float f) { return (float) Math.Cos(f); }
    public static float Tan(float f) { return (float) Math.Tan(f); }
    public static float Asin(float f) { return (float) Math.Asin(f); }
    public static float Acos(float f) { return (float) Math.Acos(f); }
    public static float Atan2(float y, float x) { return (float) Math.Atan2(y, x); }
    public static float Sqrt(float f) { return (float) Math.Sqrt(f); }
    public static float Pow(float f, float p) { return (float) Math.Pow(f, p); }
    public static float Min(float a, float b) { return a < b ? a : b; }
    public static int Min(int a, int b) { return a < b ? a : b; }
    public static float Max(float a, float b) { return a > b ? a : b; }
    public static int Max(int a, int b) { return a > b ? a : b; }
    public static float Floor(float f) { return (float) Math.Floor(f); }
    public static float Ceil(float f) { return (float) Math.Ceiling(f); }
    public static float Round(float f) { return (float) Math.Round(f); }
    public static int FloorToInt(float f) { return (int) Math.Floor(f); }
    public static int CeilToInt(float f) { return (int) Math.Ceiling(f); }
    public static int RoundToInt(float f) { return (int) Math.Round(f); }
    public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
    public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
    public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
    public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    public static float InverseLerp(float a, float b, float v) { return a == b ? 0f : Clamp01((v - a) / (b - a)); }
    public static float MoveTowards(float current, float target, float maxDelta) {
      return Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
    }
    public static float SmoothStep(float from, float to, float t) {
      t = Clamp01(t);
      t = -2f * t * t * t + 3f * t * t;
      return to * t + from * (1f - t);
    }
    public static float PingPong(float t, float length) {
      t = Repeat(t, length * 2f);
      return length - Abs(t - length);
    }
    public static float Repeat(float t, float length) { return t - Floor(t / length) * length; }
    public static bool Approximately(float a, float b) {
      return Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8f);
    }
  }

  public static class Random {
    private static System.Random s_random = new System.Random();
    /// <summary>
    /// Only a setter exists, unlike Unity, which can also read the seed; a given seed feeds
    /// System.Random, so it gives a different sequence from the same seed in Unity.
    /// </summary>
    public static int seed { set { s_random = new System.Random(value); } }
    /// <summary>
    /// NextDouble never returns 1, so this lies in [0, 1), unlike Unity, where the range includes
    /// 1.
    /// </summary>
    public static float value { get { return (float) s_random.NextDouble(); } }
    /// <summary>
    /// The float overload can return min but never max, unlike Unity, where max is included.
    /// </summary>
    public static float Range(float min, float max) { return min + (float) s_random.NextDouble() * (max - min); }
    public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
    /// <summary>
    /// A random point in the cube is normalized and then scaled by a uniform radius, so points
    /// cluster toward the centre and toward the cube's corner directions, unlike Unity, which
    /// spreads points uniformly through the sphere.
    /// </summary>
    public static Vector3 insideUnitSphere {
      get { return new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)).normalized * value; }
    }
    /// <summary>
    /// A random point in the square is normalized and then scaled by a uniform radius, so points
    /// cluster toward the centre and the diagonals, unlike Unity, which spreads points uniformly
    /// over the disc.
    /// </summary>
    public static Vector2 insideUnitCircle { get { return new Vector2(Range(-1f, 1f), Range(-1f, 1f)).normalized * value; } }
    /// <summary>
    /// Three uniform Euler angles do not give a uniform spread of orientations, unlike Unity's
    /// rotation, which is uniformly distributed.
    /// </summary>
    public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
  }
}
