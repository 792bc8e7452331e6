/*
 * Stores the local clock time at logoff in PlayerPrefs for each game type and later reports how
 * many minutes have passed since then. Awake publishes the instance through GameState.time_script.
 * Set_Logoff_Date_And_Time writes six time fields, and Get_Minutes_Passed reads them back. The
 * Japan and Europe game types do neither until the MachineUnlockingManager on the main camera
 * reports that machine unlocked.
 */
using System;
using UnityEngine;

[Serializable]
public class TimeScript : MonoBehaviour
{
	int MAX_HOUR_DIFF = 24;
	
	void Awake() { GameState.time_script = this;}
	
	void Start() {}
	
	public void Set_Logoff_Date_And_Time()
	{
		// Keys are prefixed with the game type, as in Europe_logoff_hour, so each game keeps its
		// own logoff time.
		if ( GameState.game_type == "Japan" || GameState.game_type == "Europe") if( ! (Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager).MachineIsUnlocked(GameState.game_type)) return;
		DateTime system_time = System.DateTime.Now;
		PlayerPrefs.SetInt(GameState.game_type + "_logoff_year", system_time.Year);
		PlayerPrefs.SetInt(GameState.game_type + "_logoff_month", system_time.Month);
		PlayerPrefs.SetInt(GameState.game_type + "_logoff_day", system_time.Day);
		PlayerPrefs.SetInt(GameState.game_type + "_logoff_hour", system_time.Hour);
		PlayerPrefs.SetInt(GameState.game_type + "_logoff_minute", system_time.Minute);
		PlayerPrefs.SetInt(GameState.game_type + "_logoff_second", system_time.Second);
	}
	
	public double Get_Minutes_Passed ()
	{
		double minutes_passed;
		if ( GameState.game_type == "Japan" || GameState.game_type == "Europe") if( ! (Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager).MachineIsUnlocked(GameState.game_type)){ minutes_passed = 0; return minutes_passed;}
		
		// just entering new game
		if ( ! PlayerPrefs.HasKey(GameState.game_type + "_logoff_month")) { GameState.is_new_player = true; minutes_passed = 0; }
		// returning from logoff
		else
		{
			DateTime system_time = System.DateTime.Now;

			int logoff_year   = 	PlayerPrefs.GetInt(GameState.game_type + "_logoff_year",  system_time.Year);
			int logoff_month  = 	PlayerPrefs.GetInt(GameState.game_type + "_logoff_month", system_time.Month);
			int logoff_day    = 	PlayerPrefs.GetInt(GameState.game_type + "_logoff_day",   system_time.Day);
			int logoff_hour   = 	PlayerPrefs.GetInt(GameState.game_type + "_logoff_hour",  system_time.Hour);
			int logoff_minute = 	PlayerPrefs.GetInt(GameState.game_type + "_logoff_minute",system_time.Minute);
			int logoff_second = 	PlayerPrefs.GetInt(GameState.game_type + "_logoff_second",system_time.Second);

			DateTime logoff_time = new System.DateTime(logoff_year, logoff_month, logoff_day, logoff_hour, logoff_minute, logoff_second);
			// For example, a logoff at 10:00:00 and a current time of 11:30:30 on the same day
			// gives 90.5.
			minutes_passed = (system_time-logoff_time).TotalMinutes;			
		}
		
		return minutes_passed;
		
	}
}
