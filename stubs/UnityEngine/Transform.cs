/*
 * Stand-in for Unity's Transform: local position, rotation and scale under a parent, with world
 * values derived through the parent chain, children lookup by name and path, and the few movement
 * helpers the project calls.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class Transform : Component, IEnumerable {
    internal Transform m_parent;
    internal List<Transform> m_children = new List<Transform>();
    public Vector3 localPosition = Vector3.zero;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    internal void copy_from(Transform t) {
      localPosition = t.localPosition;
      localRotation = t.localRotation;
      localScale = t.localScale;
    }
    internal void set_parent_raw(Transform p) {
      m_parent = p;
      if (p != null) {
        p.m_children.Add(this);
      }
    }

    public Transform parent {
      get { return m_parent; }
      set {
        Vector3 pos = position;
        Quaternion rot = rotation;
        Vector3 scale = lossyScale;
        bool was = gameObject.activeInHierarchy;
        if (m_parent != null) {
          m_parent.m_children.Remove(this);
        }
        set_parent_raw(value);
        position = pos;
        rotation = rot;
        Vector3 ps = value == null ? Vector3.one : value.lossyScale;
        localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
        Host.active_changed(gameObject, was);
      }
    }
    private static float div(float a, float b) { return b == 0f ? a : a / b; }
    public void SetParent(Transform p) { parent = p; }
    public Transform root { get { return m_parent == null ? this : m_parent.root; } }
    public int childCount { get { return m_children.Count; } }
    public Transform GetChild(int index) { return m_children[index]; }
    public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
    public void DetachChildren() {
      foreach (Transform c in m_children.ToArray()) {
        c.parent = null;
      }
    }
    public Transform Find(string name) {
      Transform t = this;
      foreach (string part in name.Split('/')) {
        t = t.m_children.Find(c => c.name == part && !c.m_destroyed);
        if (t == null) {
          return null;
        }
      }
      return t;
    }
    public Transform FindChild(string name) { return Find(name); }
    public bool IsChildOf(Transform p) {
      for (Transform t = this; t != null; t = t.m_parent) {
        if (t == p) {
          return true;
        }
      }
      return false;
    }

    public Vector3 lossyScale {
      get {
        Vector3 p = m_parent == null ? Vector3.one : m_parent.lossyScale;
        return Vector3.Scale(p, localScale);
      }
    }
    public Quaternion rotation {
      get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
      set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
    }
    public Vector3 position {
      get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
      set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
    }
    public Vector3 eulerAngles {
      get { return rotation.eulerAngles; }
      set { rotation = Quaternion.Euler(value); }
    }
    public Vector3 localEulerAngles {
      get { return localRotation.eulerAngles; }
      set { localRotation = Quaternion.Euler(value); }
    }
    public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
    public Vector3 up { get { return rotation * Vector3.up; } }
    public Vector3 right { get { return rotation * Vector3.right; } }

    public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
    public Vector3 InverseTransformPoint(Vector3 p) {
      Vector3 local = Quaternion.Inverse(rotation) * (p - position);
      Vector3 s = lossyScale;
      return new Vector3(div(local.x, s.x), div(local.y, s.y), div(local.z, s.z));
    }
    public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
    public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

    public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
    public void Translate(Vector3 translation, Space relativeTo) {
      position += relativeTo == Space.World ? translation : TransformDirection(translation);
    }
    public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
    public void Translate(Vector3 translation, Transform relativeTo) {
      position += relativeTo == null ? translation : relativeTo.TransformDirection(translation);
    }
    public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
    public void Rotate(Vector3 eulers, Space relativeTo) {
      Quaternion q = Quaternion.Euler(eulers);
      if (relativeTo == Space.Self) {
        localRotation = localRotation * q;
      } else {
        rotation = q * rotation;
      }
    }
    public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
    public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
    public void Rotate(Vector3 axis, float angle, Space relativeTo) {
      Quaternion q = Quaternion.AngleAxis(angle, axis);
      if (relativeTo == Space.Self) {
        localRotation = localRotation * q;
      } else {
        rotation = q * rotation;
      }
    }
    public void RotateAround(Vector3 point, Vector3 axis, float angle) {
      Quaternion q = Quaternion.AngleAxis(angle, axis);
      position = point + q * (position - point);
      rotation = q * rotation;
    }
    public void LookAt(Transform target) { LookAt(target.position); }
    public void LookAt(Vector3 worldPosition) {
      Vector3 d = worldPosition - position;
      if (d.sqrMagnitude > 0f) {
        rotation = Quaternion.LookRotation(d);
      }
    }
  }
}
