/*
 * Pooled runner for Unity coroutines keyed by an (owner, name) pair, so one owner can run at most
 * one coroutine per name at a time. The manager lives on a persistent GameObject, which is found
 * by name or built from a Resources prefab, and begins with the CoroutineComponent instances
 * already on that object. Each start takes a component from the free queue, growing the pool when
 * it is empty, and records the component in a dictionary. When the wrapped coroutine finishes or
 * is stopped, the component calls on_coroutine_complete, which removes the key and returns the
 * component to the queue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CoroutineManager : MonoBehaviour
{
    private struct CoroutineInfoKey
    {
      public object m_owner;
      public string m_coroutine_name;

      public CoroutineInfoKey(object owner, string coroutine_name)
      {
        m_owner = owner;
        m_coroutine_name = coroutine_name;
      }
    }

    private class CoroutineInfoKeyComparer : IEqualityComparer<CoroutineInfoKey>
    {
      public bool Equals(CoroutineInfoKey key1, CoroutineInfoKey key2)
      {
        // Owners are compared by reference, because both sides are typed object, so two distinct
        // but equal owners count as different keys; names compare by value.
        if (key1.m_owner == key2.m_owner && 
            key1.m_coroutine_name == key2.m_coroutine_name)
          return true;
        else
          return false;
      }

      public int GetHashCode(CoroutineInfoKey key)
      {
        // XOR of both hashes; keys that are equal under Equals share the owner reference and the
        // name text, so they always hash alike.
        int hash = key.m_owner.GetHashCode() ^ key.m_coroutine_name.GetHashCode();
        return hash.GetHashCode();
      }
    }

    public const string COROUTINE_MANAGER_NAME = "GlobalCoroutineManager";
    public const string COROUTINE_MANAGER_ASSET_DIRECTORY = @"Assets/Resources";
    public const string COROUTINE_MANAGER_ASSET_PATH = COROUTINE_MANAGER_ASSET_DIRECTORY + @"/" + COROUTINE_MANAGER_NAME + ".prefab";
    public const int NUM_COROUTINE_SLOTS = 40;


    private static CoroutineManager s_instance = null;

    public static CoroutineManager Instance
    {
      get
      {
        if (s_instance == null)
        {
          GameObject coroutine_manager_object = GameObject.Find(COROUTINE_MANAGER_NAME);
          if (coroutine_manager_object == null)
          {
            UnityEngine.Object prefab = Resources.Load(COROUTINE_MANAGER_NAME);
            coroutine_manager_object = UnityEngine.Object.Instantiate(prefab) as GameObject;
            coroutine_manager_object.name = COROUTINE_MANAGER_NAME;
          }

          s_instance = coroutine_manager_object.GetComponent<CoroutineManager>();
          if (s_instance == null)
          {
            s_instance = coroutine_manager_object.AddComponent<CoroutineManager>();
          }

          // Keeps the pool alive across scene loads, so running coroutines and the cached instance
          // survive.
          UnityEngine.Object.DontDestroyOnLoad(coroutine_manager_object);
        }

        return s_instance;
      }
    }

    private Queue<CoroutineComponent> m_available_coroutines;
        private Dictionary<CoroutineInfoKey, CoroutineComponent> m_info_to_component = new Dictionary<CoroutineInfoKey, CoroutineComponent>();


    void Awake()
    {
      // The initial pool is whatever CoroutineComponent instances the object carries;
      // m_available_coroutines stays null until Awake runs.
      m_available_coroutines = new Queue<CoroutineComponent>(GetComponents<CoroutineComponent>());
    }

    public bool start_coroutine(object calling_object, string coroutine_name, IEnumerator coroutine_return_value)
    {
      var info_key = new CoroutineInfoKey(calling_object, coroutine_name);
      if (m_info_to_component.ContainsKey(info_key))
      {
        log_error_internal("start_coroutine was already running coroutine " + coroutine_name);
        return false;
      }

      if (m_available_coroutines.Count == 0)
      {
        // An empty pool grows by one component per start, so the pool never caps how many
        // coroutines run at once.
        m_available_coroutines.Enqueue(gameObject.AddComponent<CoroutineComponent>());
      }

      CoroutineComponent available_coroutine = m_available_coroutines.Dequeue();
      
      m_info_to_component.Add(new CoroutineInfoKey(calling_object, coroutine_name), available_coroutine);

      return available_coroutine.start_coroutine(calling_object, coroutine_name, coroutine_return_value);
    }
    public void stop_coroutine(object calling_object, string coroutine_name)
    {
      CoroutineComponent component = null;

      var info_key = new CoroutineInfoKey(calling_object, coroutine_name);
      if (!m_info_to_component.TryGetValue(info_key, out component))
      {
        log_error_internal("Coroutine " + coroutine_name + " was not present in the dictionary when it was stopped");
        return;
      }

      component.stop_coroutine();
    }
    public void on_coroutine_complete(CoroutineComponent component)
    {
      bool success = m_info_to_component.Remove(new CoroutineInfoKey(component.CallingObject, component.CoroutineName));
      if (!success)
      {
        log_error_internal("CoroutineComponent " + component.CoroutineName + " was not present in the dictionary upon removal");
      }

      m_available_coroutines.Enqueue(component);
    }

    public void stop_all_coroutines()
    {
        // Stops one entry per pass and then restarts the enumeration, because stop_coroutine
        // removes the key through on_coroutine_complete, and changing a dictionary during foreach
        // would throw; the loop ends only when every entry has been removed that way.
        while (m_info_to_component.Count > 0)
        {
            foreach (KeyValuePair<CoroutineInfoKey, CoroutineComponent> entry in m_info_to_component)
            {
                entry.Value.stop_coroutine();
                break;
            }
        }
    }

    private void log_error_internal(string message)
    {
    }
}
