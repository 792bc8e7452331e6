/*
 * Awards new players a one-time bonus of coins when their coins are low on early levels soon after
 * their first coin drop, and records one metrics event. Dropped_Coin stamps the time of the first
 * drop and counts drops. It then calls Add_Coins_For_Short_Session, which checks level, coins,
 * game type and elapsed time and pays through the player script.
 */
using UnityEngine;
using System;

public class PlayerProfile : MonoBehaviour {

	[NonSerialized]
	private static int m_coins_dropped = 0;
	[NonSerialized]
	private static float m_time_of_first_coin_drop = 0.0f;
	
	[NonSerialized]
	private static bool m_sent_reached_5_coins_event = false;

	//gave bonus coins for a short session 1 player?
	[NonSerialized]
	private static bool m_gave_ss_bonus_coins = false;

	[NonSerialized]
	private static bool m_should_use_short_session_rules = true;


	public static void Dropped_Coin()
	{
		// A first drop past level 1 turns these rules off and is not counted, so every later drop
		// also returns here.
		if(m_coins_dropped == 0)
		{
			if(Progression.current_level > 1)
			{
				m_should_use_short_session_rules = false;
				return;
			}
			else
			{

				m_time_of_first_coin_drop = Time.time;
			}
		}

		m_coins_dropped ++;

		Add_Coins_For_Short_Session();
	}

	public static void Add_Coins_For_Short_Session()
	{
		if(!GameState.is_new_player)
			return;

		if(m_gave_ss_bonus_coins)
			return;

		if(!m_should_use_short_session_rules)
		{
			return;
		}

		bool player_received_5_coins_event = false;

		if(Progression.current_level <= 6 && GameState.player_coins <= 5 && GameState.game_type == "China")
		{
			player_received_5_coins_event = true;
		
			// The early window is checked first. If neither window matches, no bonus flag is set
			// and a later drop can still qualify.
			if(Time.time - m_time_of_first_coin_drop < ABTestFunctions.m_short_session_early_time)
			{
				GameState.pan_player_script.StartCoroutine_Auto(GameState.pan_player_script.Add_Coin_To_Player((int)ABTestFunctions.m_short_session_early_bonus_coins, false));
				GameState.pan_player_script.Show_Bonus_Coins_Popup();

				m_gave_ss_bonus_coins = true;
			}
			else if(Time.time - m_time_of_first_coin_drop < ABTestFunctions.m_short_session_later_time)
			{
				GameState.pan_player_script.StartCoroutine_Auto(GameState.pan_player_script.Add_Coin_To_Player((int)ABTestFunctions.m_short_session_later_bonus_coins, false));
				GameState.pan_player_script.Show_Bonus_Coins_Popup();

				m_gave_ss_bonus_coins = true;
			}
		}

		if(player_received_5_coins_event && !m_sent_reached_5_coins_event)
		{
			m_sent_reached_5_coins_event = true;
			// The saved PlayerPrefs key stops the event from being sent again in later runs, where
			// the static flag starts over.
			if(!PlayerPrefs.HasKey("Sent_SS_5_Coins"))
			{
				PlayerPrefs.SetInt("Sent_SS_5_Coins", 1);			
		
				int time_to_reach_5_coins = (int)(Time.time - m_time_of_first_coin_drop);
			
				MetricsJavascriptInformationConverter metric_converter = new MetricsJavascriptInformationConverter();
				metric_converter.track_event("Reached5CoinsByL6Sess1", "Gameplay", "Playstyle", string.Empty, time_to_reach_5_coins);
			}
		}

	}

}
