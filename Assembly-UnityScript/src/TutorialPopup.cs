/*
 * Shows one-time tutorial prompts during play and freezes the game until the player taps. Awake
 * registers the instance in GameState, and Start_Tutorial_Script loads the seen-flags from prefs
 * or disables the component outside the "China" game type. Check_Tutorial receives an event code
 * plus a counter and, when a tip is due, starts a coroutine that shows the prompt, saves its flag
 * and stamps pauseStart. After 0.1 seconds the coroutine sets timeScale to 0. Update restores the
 * speed and hides every prompt when a single touch ends.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TutorialPopup : MonoBehaviour
{
	/// <summary>
	/// Minimum real seconds after pauseStart before another prompt may show or a touch may dismiss
	/// one.
	/// </summary>
	float numSecondsDelay = 0.25f;

	public ArrowPrompt S_PROMPT_TRY_TAPPING;
	public ArrowPrompt S_PROMPT_DOUBLE_TRIPLE;
	public ArrowPrompt S_PROMPT_COIN_ATTACK;

	int m_low_drop_rate_count;
	/// <summary>
	/// A flag of 1 means the tip is already seen, so no tip shows until Start_Tutorial_Script loads
	/// a 0 from prefs.
	/// </summary>
	int m_got_single_drop_tip_once = 1;

	int numTripleCoins;
	int m_got_triple_coin_once = 1;

	int m_got_coin_attack_once = 1;

	[NonSerialized]
	static float pauseStart;
	
	public void Awake() { GameState.tutorial_popup_script = this; }

	public void Start_Tutorial_Script() {
		if (GameState.game_type == "China") {
			m_got_single_drop_tip_once = sTools.Get_Pref ("got_single-drop_tip_once", 0);
			m_got_triple_coin_once = 1;
			m_got_coin_attack_once = sTools.Get_Pref ("got_coin-attack_once", 0);
		} else {		
			enabled = false;
		}
	}
	
	public void Check_Tutorial(int c, int remaining_coin_drop_stars) {
		switch (c) {
		case -1:
			if (m_got_single_drop_tip_once == 0) {
				// Four or more remaining raises the counter and two or three lowers it. One or
				// fewer marks the tip seen without showing it. For example, eight calls with 5
				// remaining reach 8 and start the tip.
				if (remaining_coin_drop_stars >= 4) m_low_drop_rate_count++;
				else if (remaining_coin_drop_stars >= 2) m_low_drop_rate_count--;
				else if (remaining_coin_drop_stars <= 1) { m_got_single_drop_tip_once = 1; PlayerPrefs.SetInt ("got_single-drop_tip_once", 1); }
				
				if (m_low_drop_rate_count >= 8) { StartCoroutine (Display_SingleDrop_Tip()); }
			}
		break;

		case (int) ItemType.x3:
			if (m_got_triple_coin_once == 0) {
				numTripleCoins++;
				if (numTripleCoins >= 3) StartCoroutine (Display_TripleCoin_Tip());
			}
		break;
		
		case (int) ItemType.Magnet:
			if (m_got_coin_attack_once == 0) if (Progression.current_level >= 2) StartCoroutine (Display_CoinAttack_Tutorial());
		break;
		}
	}
	
	public IEnumerator Display_SingleDrop_Tip() {
		if (Time.realtimeSinceStartup - pauseStart > numSecondsDelay) {
			S_PROMPT_TRY_TAPPING.Display(true);
			pauseStart = Time.realtimeSinceStartup;
			m_got_single_drop_tip_once = 1;
			PlayerPrefs.SetInt ("got_single-drop_tip_once", 1);
			
			// This wait uses scaled time, so the freeze comes 0.1 s after the prompt appears.
			yield return new WaitForSeconds (0.1f);
			Time.timeScale = 0.0f;
		}
	}
	
	public IEnumerator Display_TripleCoin_Tip() {		
		if (Time.realtimeSinceStartup - pauseStart > numSecondsDelay) {
			S_PROMPT_DOUBLE_TRIPLE.Display(true);			
			pauseStart = Time.realtimeSinceStartup;
			m_got_triple_coin_once = 1;
			PlayerPrefs.SetInt ("got_triple-coin_once", 1);
			
			yield return new WaitForSeconds (0.1f);
			Time.timeScale = 0.0f;
		}
	}
	
	public IEnumerator Display_CoinAttack_Tutorial() {		
		if (Time.realtimeSinceStartup - pauseStart > numSecondsDelay) {
			S_PROMPT_COIN_ATTACK.Display(true);			
			pauseStart = Time.realtimeSinceStartup;
			m_got_coin_attack_once = 1;
			PlayerPrefs.SetInt ("got_coin-attack_once", 1);
			
			yield return new WaitForSeconds (0.1f);
			Time.timeScale = 0.0f;
		}
	}
	
	public void Update() {		
		if (InputTools.Get_Touch_Count () == 1) {
			var touch = new Touch();
			// In editor testing, the default Touch is passed on instead of a device touch.
			if (!GameState.testing_in_editor) touch = Input.GetTouch (0);
		
			// A touch only resumes play while frozen and once the delay since the last prompt has
			// passed.
			if (InputTools.Phase_is_Ended (touch) && Time.timeScale == 0 && (Time.realtimeSinceStartup - pauseStart >= numSecondsDelay)) {
				Time.timeScale = GameState.unpaused_game_speed;
				S_PROMPT_TRY_TAPPING.gameObject.SetActiveRecursively(false);
				S_PROMPT_DOUBLE_TRIPLE.gameObject.SetActiveRecursively(false);
				S_PROMPT_COIN_ATTACK.gameObject.SetActiveRecursively(false);
				
				GameState.paused = false;
			}
		}
	}
	
	
}
