/*
 * Stands in for the UnityScript.Lang runtime that UnityScript code compiles against: the dynamic
 * Array, the iteration helpers that compiled for-in loops call (UnityRuntimeServices), the built-in
 * parseFloat (UnityBuiltins) and the length of a built-in array (Extensions).
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang {
  /// <summary>UnityScript's growable array of untyped values.</summary>
  public class Array : IEnumerable {
    private readonly List<object> m_items = new List<object>();

    public Array() {
    }

    /// <summary>An array of that many empty (null) slots.</summary>
    public Array(int capacity) {
      for (int i = 0; i < capacity; i++) {
        m_items.Add(null);
      }
    }

    public int length {
      get { return m_items.Count; }
    }

    public object this[int index] {
      get { return m_items[index]; }
      set { m_items[index] = value; }
    }

    /// <summary>Adds the value at the end and returns the new length.</summary>
    public int Push(object value) {
      m_items.Add(value);
      return m_items.Count;
    }

    public void Add(object value) {
      m_items.Add(value);
    }

    public void RemoveAt(int index) {
      m_items.RemoveAt(index);
    }

    public IEnumerator GetEnumerator() {
      return new Enumerator(this);
    }

    /// <summary>Walks the array by index; UnityRuntimeServices.Update writes through it into the current slot.</summary>
    internal sealed class Enumerator : IEnumerator {
      private readonly Array m_array;
      private int m_index = -1;

      public Enumerator(Array array) {
        m_array = array;
      }

      public object Current {
        get { return m_array[m_index]; }
      }

      public bool MoveNext() {
        m_index++;
        return m_index < m_array.length;
      }

      public void Reset() {
        m_index = -1;
      }

      public void update(object value) {
        m_array[m_index] = value;
      }
    }
  }

  public static class UnityRuntimeServices {
    /// <summary>The enumerator that a for-in loop over the value walks.</summary>
    public static IEnumerator GetEnumerator(object value) {
      var enumerable = value as IEnumerable;
      if (enumerable == null) {
        throw new ArgumentException("Cannot iterate over " + (value == null ? "null" : value.GetType().FullName));
      }
      return enumerable.GetEnumerator();
    }

    /// <summary>Writes the loop variable back into the current slot when the loop walks a UnityScript Array.</summary>
    public static void Update(IEnumerator enumerator, object newValue) {
      var array_enumerator = enumerator as Array.Enumerator;
      if (array_enumerator != null) {
        array_enumerator.update(newValue);
      }
    }
  }

  public static class UnityBuiltins {
    public static float parseFloat(string value) {
      return float.Parse(value);
    }
  }

  public static class Extensions {
    public static int get_length(System.Array array) {
      return array.Length;
    }
  }
}
