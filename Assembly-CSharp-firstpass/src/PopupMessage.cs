/*
 * Shows timed text and coin-gain popups through a singleton, with static show calls starting a
 * coroutine on that instance. Each coroutine sets its text and waits. Afterwards it clears the
 * popup only if it is the last one of its kind still waiting, which static per-kind counters
 * track. A scene unload resets both counters through SceneUnloadNotifier.
 */
using System.Collections;

using UnityEngine;

public class PopupMessage : MonoBehaviour
{
	public enum PopupType
	{
		SimpleText,
		CoinsGained
	};
	
	[SerializeField] private TextMesh m_text_object;
	[SerializeField] private GameObject m_coin_gain_object;
	[SerializeField] private TextMesh m_coin_gain_text_object;
	
	/// <summary>
	/// Set by the first instance to run Start; later instances log an error and never subscribe to
	/// scene unloads.
	/// </summary>
	private static PopupMessage s_singleton = null;
	
	private static int s_simple_text_coroutine_population = 0;
	private static int s_coin_gain_coroutine_population = 0;
	
	public static PopupMessage get_instance()
	{
		return s_singleton;
	}
	
	// Use this for initialization
	void Start()
	{
		if(s_singleton == null)
		{
			s_singleton = this;
		}
		else
		{
			Debug.LogError("Multiple instances of the " + "PopupMessage" + " singleton exist.");
			return;
		}
		
		SceneUnloadNotifier.OnSceneUnloadEvent += on_scene_unload;
	}
	
	private void validity_checks()
	{
	}
	
	public static void show(PopupType type, string message)
	{
		show(type, message, 3.0f);
	}
	
	public static void show(PopupType type, string message, float message_duration)
	{
		// Without a registered instance the call does nothing.
		if(s_singleton != null)
		{
			if(type == PopupType.SimpleText)
			{
				s_singleton.StartCoroutine(show_simple_text_coroutine(message, message_duration));
			}
			else if(type == PopupType.CoinsGained)
			{
				s_singleton.StartCoroutine(show_coin_gain_coroutine(message, message_duration));
			}
		}
	}
	
	public static IEnumerator show_simple_text_coroutine(string message, float message_duration)
	{
		if(s_singleton == null || s_singleton.m_text_object == null)
		{
			yield break;
		}
		
		s_simple_text_coroutine_population++;
		
		s_singleton.m_text_object.text = message;
		yield return new WaitForSeconds(message_duration);

		// Checked again after the wait. If the check fails, the counter is still lowered so that
		// it stays balanced.
		if(s_singleton == null || s_singleton.m_text_object == null)
		{
			s_simple_text_coroutine_population--;
			yield break;
		}

		// Example: message A at t=0 and B at t=1, each lasting 3 s. At t=3 A sees a count of 2 and
		// leaves B's text up; at t=4 B sees 1 and clears it.
		if(s_simple_text_coroutine_population > 1)
		{
			s_simple_text_coroutine_population--;
		}
		else
		{
			s_singleton.m_text_object.text = string.Empty;
			s_simple_text_coroutine_population--;
		}
	}
	
	public static IEnumerator show_coin_gain_coroutine(string message, float message_duration)
	{
		if(s_singleton == null || s_singleton.m_coin_gain_object == null || s_singleton.m_coin_gain_text_object == null)
		{
			yield break;
		}
		
		s_coin_gain_coroutine_population++;
		
		s_singleton.m_coin_gain_object.SetActive(true);
		s_singleton.m_coin_gain_text_object.text = message;
		yield return new WaitForSeconds(message_duration);
		
		if(s_singleton == null || s_singleton.m_coin_gain_object == null || s_singleton.m_coin_gain_text_object == null)
		{
			s_coin_gain_coroutine_population--;
			yield break;
		}
		
		// Same counting rule as the simple-text popup: only the last waiting coroutine hides the
		// coin object.
		if(s_coin_gain_coroutine_population > 1)
		{
			s_coin_gain_coroutine_population--;
		}
		else
		{
			s_singleton.m_coin_gain_object.SetActive(false);
			s_singleton.m_coin_gain_text_object.text = string.Empty;
			s_coin_gain_coroutine_population--;
		}
	}
	
	public static void show_no_internet_message()
	{
		show(PopupType.SimpleText, "Internet Connection Required", 3.0f);
	}
	
	public void on_scene_unload()
	{
		// Coroutines that never reach their end would leave the counts high; resetting them here
		// lets the next popup clear itself.
		s_coin_gain_coroutine_population = 0;
		s_simple_text_coroutine_population = 0;
	}
}
