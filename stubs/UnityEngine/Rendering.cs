/*
 * Stand-in for Unity's rendering, audio, animation, particle and GUI classes. Nothing is drawn or
 * played: each is a plain data holder (materials, colours, texts, enabled flags, isPlaying) that
 * keeps what the code sets. Art is a blank placeholder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
  public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
  public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
  public enum AnimationBlendMode { Blend = 0, Additive = 1 }
  public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
  public enum TextAlignment { Left, Center, Right }
  public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
  public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

  public class Shader : Object {
    /// <summary>
    /// Unlike Unity, which gives null for a shader name it cannot find, this always returns a new
    /// shader with the name asked for.
    /// </summary>
    public static Shader Find(string name) { return new Shader { name = name }; }
  }
  public class Texture : Object {
    public int width { get; set; } = 1;
    public int height { get; set; } = 1;
    public WrapMode wrapMode { get; set; }
  }
  public class Texture2D : Texture {
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
    /// <summary>
    /// Pixels are dropped: unlike Unity, SetPixel stores nothing and Apply uploads nothing.
    /// </summary>
    public void SetPixel(int x, int y, Color c) { }
    public void Apply() { }
  }
  public class Font : Object { }
  public class Mesh : Object {
    public Vector3[] vertices = new Vector3[0];
    public Vector2[] uv = new Vector2[0];
    public int[] triangles = new int[0];
  }

  public class Material : Object {
    private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
    public Shader shader;
    public int renderQueue = 2000;
    public Material(Shader shader) { this.shader = shader; }
    public Material(Material source) {
      shader = source.shader;
      renderQueue = source.renderQueue;
      name = source.name;
      foreach (var p in source.m_values) {
        m_values[p.Key] = p.Value;
      }
    }
    public Material() { }
    public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
    public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
    public Vector2 mainTextureOffset { get; set; }
    public Vector2 mainTextureScale { get; set; } = Vector2.one;
    public void SetColor(string name, Color c) { m_values[name] = c; }
    public Color GetColor(string name) { return m_values.TryGetValue(name, out object v) ? (Color) v : Color.white; }
    public void SetFloat(string name, float f) { m_values[name] = f; }
    public float GetFloat(string name) { return m_values.TryGetValue(name, out object v) ? (float) v : 0f; }
    public void SetTexture(string name, Texture t) { m_values[name] = t; }
    public Texture GetTexture(string name) { return m_values.TryGetValue(name, out object v) ? (Texture) v : null; }
    /// <summary>
    /// Stored under the name plus _ST and never read back, so unlike Unity, mainTextureOffset does
    /// not follow SetTextureOffset("_MainTex").
    /// </summary>
    public void SetTextureOffset(string name, Vector2 offset) { m_values[name + "_ST"] = offset; }
    /// <summary>
    /// Always true, unlike Unity, which checks the shader; a colour that was never set reads as
    /// white.
    /// </summary>
    public bool HasProperty(string name) { return true; }
  }

  public class Renderer : Component {
    private Material[] m_materials = { new Material() };
    public bool enabled = true;
    public bool castShadows;
    public bool receiveShadows;
    public int sortingOrder;
    internal void reset_clone() { m_materials = m_materials.Select(m => m == null ? null : new Material(m)).ToArray(); }
    /// <summary>
    /// Unlike Unity, reading material makes no per-renderer copy: it is the same object as
    /// sharedMaterial, and materials returns the stored array itself.
    /// </summary>
    public Material material {
      get { return m_materials.Length > 0 ? m_materials[0] : null; }
      set {
        if (m_materials.Length == 0) {
          m_materials = new Material[1];
        }
        m_materials[0] = value;
      }
    }
    public Material sharedMaterial { get { return material; } set { material = value; } }
    public Material[] materials { get { return m_materials; } set { m_materials = value; } }
    public Material[] sharedMaterials { get { return m_materials; } set { m_materials = value; } }
    /// <summary>
    /// Unlike Unity, cameras are ignored here, and bounds is centred on the position with the lossy
    /// scale as its size.
    /// </summary>
    public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
    public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
  }
  public class MeshRenderer : Renderer { }
  public class SkinnedMeshRenderer : Renderer { }
  public class LineRenderer : Renderer { }
  public class TrailRenderer : Renderer { }
  public class ParticleRenderer : Renderer { }
  public class MeshFilter : Component {
    public Mesh mesh = new Mesh();
    public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
  }

  public class Light : Behaviour {
    public Color color = Color.white;
    public float intensity = 1f;
    public float range = 10f;
  }

  public class TextMesh : Component {
    public string text = "";
    public Color color = Color.white;
    public float characterSize = 1f;
    public int fontSize;
    public FontStyle fontStyle;
    public Font font;
    public TextAnchor anchor;
    public TextAlignment alignment;
    public float lineSpacing = 1f;
    public float offsetZ;
    public float tabSize = 4f;
  }

  public class GUIElement : Behaviour {
    public bool HitTest(Vector3 screenPosition) { return false; }
  }
  public class GUIText : GUIElement {
    public string text = "";
    public Material material = new Material();
    public Vector2 pixelOffset;
    public int fontSize;
    public Font font;
    public Color color = Color.white;
  }
  public class GUITexture : GUIElement {
    public Texture texture;
    public Color color = Color.white;
    public Rect pixelInset;
  }

  public class AudioClip : Object {
    public float length { get; set; } = 1f;
  }
  public class AudioListener : Behaviour {
    public static float volume { get; set; } = 1f;
    public static bool pause { get; set; }
  }
  public class AudioSource : Behaviour {
    public AudioClip clip;
    public float volume = 1f;
    public float pitch = 1f;
    public bool loop;
    public bool mute;
    public bool playOnAwake = true;
    private float m_until;
    /// <summary>Clips played, by name, in order: what a listener would have heard.</summary>
    public readonly List<string> Played = new List<string>();
    /// <summary>
    /// A clip of length 2 played at time 5 counts as playing until 7, and a looping one until Stop
    /// or Pause. Unlike Unity, time never advances.
    /// </summary>
    public bool isPlaying { get { return loop ? m_until > 0f : Time.time < m_until; } }
    public float time { get; set; }
    public void Play() {
      if (clip != null) {
        Played.Add(clip.name);
        m_until = loop ? 1f : Time.time + clip.length;
      }
    }
    public void Play(ulong delay) { Play(); }
    public void Stop() { m_until = 0f; }
    public void Pause() { m_until = 0f; }
    public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
    public void PlayOneShot(AudioClip clip, float volumeScale) {
      if (clip != null) {
        Played.Add(clip.name);
      }
    }
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
  }

  public class AnimationClip : Object {
    public float length { get; set; } = 1f;
    public WrapMode wrapMode { get; set; }
    public float frameRate { get; set; } = 30f;
    private readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
    /// <summary>The clip's animation events: each calls its function on the animated object as play passes its time.</summary>
    public AnimationEvent[] events { get { return m_events.ToArray(); } }
    public void AddEvent(AnimationEvent evt) { m_events.Add(evt); }
  }
  public sealed class AnimationEvent {
    public string functionName;
    public float time;
    public string stringParameter;
    public int intParameter;
    public float floatParameter;
  }
  public sealed class AnimationState {
    internal Animation m_owner;
    public string name;
    public AnimationClip clip;
    public bool enabled;
    public float speed = 1f;
    public float time;
    public float weight = 1f;
    public WrapMode wrapMode;
    public int layer;
    public AnimationBlendMode blendMode;
    public float length { get { return clip == null ? 1f : clip.length; } }
    public float normalizedTime { get { return length == 0f ? 0f : time / length; } set { time = value * length; } }
    public float normalizedSpeed { get { return speed / length; } set { speed = value * length; } }
  }
  public class Animation : Behaviour, IEnumerable {
    private Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
    private string m_playing;
    private float m_until;
    public AnimationClip clip;
    public WrapMode wrapMode;
    public bool playAutomatically = true;
    public bool animatePhysics;
    internal void reset_clone() {
      var states = new Dictionary<string, AnimationState>();
      foreach (var p in m_states) {
        states[p.Key] = new AnimationState { m_owner = this, name = p.Value.name, clip = p.Value.clip, speed = p.Value.speed, wrapMode = p.Value.wrapMode };
      }
      m_states = states;
    }
    public AnimationState this[string name] {
      get {
        if (!m_states.TryGetValue(name, out AnimationState s)) {
          // Any name makes a state, with a blank clip unless it names the default clip, so Play
          // never fails. Unity gives null here.
          s = new AnimationState { m_owner = this, name = name, clip = clip != null && clip.name == name ? clip : new AnimationClip { name = name }, wrapMode = wrapMode };
          m_states[name] = s;
        }
        return s;
      }
    }
    public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }
    public int GetClipCount() { return m_states.Count; }
    public bool Play() { return Play(clip == null ? "default" : clip.name); }
    public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
    public bool Play(PlayMode mode) { return Play(); }
    public bool Play(string animation, PlayMode mode) {
      AnimationState s = this[animation];
      m_playing = animation;
      s.enabled = true;
      s.time = 0f;
      m_started = Time.time;
      m_events_done = -1f;
      WrapMode w = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
      m_until = w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever ? float.PositiveInfinity
        : Time.time + s.length / Math.Max(Math.Abs(s.speed), 1e-3f);
      return true;
    }
    private float m_started, m_events_done;
    /// <summary>Calls the playing clip's events whose time play has passed since the last frame.</summary>
    internal void fire_events() {
      if (m_playing == null) {
        return;
      }
      AnimationState s = this[m_playing];
      float t = Math.Min((Time.time - m_started) * Math.Abs(s.speed), s.length);
      // t stops at the clip length, so a looping clip fires its events only once per Play, unlike
      // Unity, and the events' parameters are not passed.
      foreach (AnimationEvent e in s.clip.events.Where(e => e.time > m_events_done && e.time <= t)) {
        gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
      }
      m_events_done = t;
    }
    /// <summary>
    /// Unlike Unity, cross-fades and queued plays start at once, and Blend, Sample and Rewind do
    /// nothing.
    /// </summary>
    public void CrossFade(string animation) { Play(animation); }
    public void CrossFade(string animation, float fadeLength) { Play(animation); }
    public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
    public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
    public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return this[animation]; }
    public void Blend(string animation) { }
    public void Blend(string animation, float targetWeight) { }
    public void Stop() { m_playing = null; m_until = 0f; }
    public void Stop(string name) {
      if (m_playing == name) {
        Stop();
      }
    }
    public void Sample() { }
    public void Rewind() { }
    public void Rewind(string name) { }
    public bool isPlaying { get { return m_playing != null && Time.time < m_until; } }
    public bool IsPlaying(string name) { return m_playing == name && isPlaying; }
    public IEnumerator GetEnumerator() { return m_states.Values.ToList().GetEnumerator(); }
  }

  public class ParticleEmitter : Component {
    public bool emit = true;
    public bool enabled = true;
    public float minSize = 0.1f;
    public float maxSize = 0.1f;
    public float minEnergy = 3f;
    public float maxEnergy = 3f;
    public float minEmission = 50f;
    public float maxEmission = 50f;
    public Vector3 worldVelocity;
    public Vector3 localVelocity;
    public bool useWorldSpace;
    public int particleCount { get; private set; }
    public void Emit() { particleCount++; }
    public void Emit(int count) { particleCount += count; }
    public void ClearParticles() { particleCount = 0; }
  }
  public class ParticleAnimator : Component {
    public bool autodestruct;
  }
  public class ParticleSystem : Component {
    public bool isPlaying { get; private set; }
    public void Play() { isPlaying = true; }
    public void Stop() { isPlaying = false; }
    public void Clear() { }
    public void Emit(int count) { }
  }

  public class GUIStyle {
    public int fontSize;
    public TextAnchor alignment;
    public FontStyle fontStyle;
  }
  public class GUIContent {
    public string text;
    public GUIContent(string text) { this.text = text; }
  }
  public class GUISkin : Object { }
  public static class GUI {
    public static Color color { get; set; } = Color.white;
    public static int depth { get; set; }
    public static bool enabled { get; set; } = true;
    public static GUISkin skin { get; set; }
    public static void Label(Rect position, string text) { }
    public static void Label(Rect position, string text, GUIStyle style) { }
    /// <summary>
    /// Unlike Unity's immediate-mode GUI, nothing is drawn and a button never reports a click.
    /// </summary>
    public static bool Button(Rect position, string text) { return false; }
    public static bool Button(Rect position, string text, GUIStyle style) { return false; }
    public static void DrawTexture(Rect position, Texture image) { }
    public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
    public static void Box(Rect position, string text) { }
  }
  public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }
  public class Event {
    public static Event current { get; } = new Event();
    public EventType type = EventType.Layout;
    public Vector2 mousePosition;
    public KeyCode keyCode;
  }
  public static class GL {
    public static void PushMatrix() { }
    public static void PopMatrix() { }
    public static void LoadPixelMatrix() { }
    public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
  }
  public static class Graphics {
    public static void DrawTexture(Rect screenRect, Texture texture) { }
    public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { }
  }
  public static class RenderSettings {
    public static Color ambientLight { get; set; }
    public static bool fog { get; set; }
  }
  public static class QualitySettings {
    public static int vSyncCount { get; set; }
    public static int antiAliasing { get; set; }
  }
}
