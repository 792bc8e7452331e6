/*
 * One pooled slot that runs a single coroutine at a time for CoroutineManager and keeps the owner
 * and name that form its key. Whether the coroutine ends on its own or is stopped,
 * stop_coroutine_internal reports to the manager and then clears the slot.
 */
using UnityEngine;
using System.Collections;

public class CoroutineComponent : MonoBehaviour
{
  private bool m_is_coroutine_running = false;
  private string m_coroutine_name = string.Empty;
  private object m_calling_object = null;

  public object CallingObject
  {
    get { return m_calling_object; }
  }

  public bool IsCoroutineRunning
  {
    get { return m_is_coroutine_running; }
  }

  public string CoroutineName
  {
    get { return m_coroutine_name; }
  }

  private IEnumerator coroutine_wrapper(IEnumerator coroutine_result)
  {
    m_is_coroutine_running = true;
    // Waiting on a nested StartCoroutine lets StopAllCoroutines on this component end both the
    // wrapper and the inner routine.
    yield return StartCoroutine(coroutine_result);

    stop_coroutine_internal();
  }

  public bool start_coroutine(object calling_object, string coroutine_name, IEnumerator coroutine_return_value)
  {
    m_calling_object = calling_object;
    m_coroutine_name = coroutine_name;

    if (m_is_coroutine_running)
    {
      return false;
    }

    StartCoroutine(coroutine_wrapper(coroutine_return_value));

    return true;
  }
  
  public void stop_coroutine()
  {
    if (!m_is_coroutine_running)
    {
      return;
    }

    StopAllCoroutines();

    stop_coroutine_internal();
  }

  private void stop_coroutine_internal()
  {
    // The manager is told before the name and owner are cleared, because it rebuilds the
    // dictionary key from them.
    CoroutineManager.Instance.on_coroutine_complete(this);

    m_coroutine_name = string.Empty;
    m_calling_object = null;
    m_is_coroutine_running = false;
  }
}
