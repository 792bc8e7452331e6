/*
 * Rolls a chance whose odds rise with each failed attempt and saves progress in PlayerPrefs.
 * Get_Is_Success asks Get_Roll_Number for the next step of a counter that wraps to 0 at the
 * guaranteed roll. The counter is loaded on first use and written back by Save_Values.
 */
using System;
using UnityEngine;

[Serializable]
public class ProgressiveChance : MonoBehaviour
{
	[SerializeField]
	protected string m_player_pref_key;

	/// <summary>
	/// -1 means not yet loaded from PlayerPrefs; 0 means the last roll succeeded.
	/// </summary>
	protected int m_previous_roll_number;

	/// <summary>
	/// The last value read from or written to PlayerPrefs, so Save_Values can skip writes that
	/// change nothing.
	/// </summary>
	protected int m_value_in_player_pref;

	public ProgressiveChance()
	{
		m_player_pref_key = string.Empty;
		m_previous_roll_number = -1;
		m_value_in_player_pref = -100;
	}

	public virtual void Awake()
	{
		if (m_player_pref_key == string.Empty)
		{
			Debug.LogError("m_player_pref_key not set for " + gameObject.name);
		}
	}

	public virtual bool Get_Is_Success(int increment_to_odds, int guaranteed_roll_number)
	{
		if (increment_to_odds == 100 && guaranteed_roll_number == 100)
		{
			return true;
		}
		if (increment_to_odds == 0 && guaranteed_roll_number == 0)
		{
			return false;
		}
		bool is_success = false;
		int roll_number = Get_Roll_Number(guaranteed_roll_number);
		if (roll_number == 0)
		{
			is_success = true;
		}
		else if (roll_number == 1)
		{
			is_success = false;
			Save_Values();
		}
		else
		{
			// Example: increment 10 and guaranteed 5 give step 1 (fail), 2 (10%), 3 (20%), 4
			// (30%), then 5 wraps to 0, a sure success.
			int success_chance = increment_to_odds * (roll_number - 1);
			if (UnityEngine.Random.Range(0, 100) < success_chance)
			{
				is_success = true;
			}
		}
		if (is_success)
		{
			m_previous_roll_number = 0;
		}
		return is_success;
	}

	public virtual void Reset_Progress(int guaranteed_roll_number)
	{
		// The next roll increments past this and wraps to 0, so it succeeds.
		m_previous_roll_number = guaranteed_roll_number;
	}

	protected int Get_Roll_Number(int guaranteed_roll_number)
	{
		if (m_previous_roll_number == -1)
		{
			// With nothing stored the default is the guaranteed number, so a first roll wraps to 0
			// and succeeds.
			m_previous_roll_number = PlayerPrefs.GetInt(m_player_pref_key, guaranteed_roll_number);
			m_value_in_player_pref = m_previous_roll_number;
		}
		m_previous_roll_number++;
		if (m_previous_roll_number >= guaranteed_roll_number)
		{
			m_previous_roll_number = 0;
		}
		return m_previous_roll_number;
	}

	public virtual void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			Save_Values();
		}
	}

	public virtual void OnApplicationQuit()
	{
		Save_Values();
	}

	public virtual void Save_Values()
	{
		if (m_value_in_player_pref != m_previous_roll_number)
		{
			m_value_in_player_pref = m_previous_roll_number;
			PlayerPrefs.SetInt(m_player_pref_key, m_previous_roll_number);
		}
	}
}
