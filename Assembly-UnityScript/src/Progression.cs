/*
 * Tracks the player's total experience and level, turns that total into level thresholds, shows
 * progress on text meshes and a scaled bar, and grants one of six rotating rewards on each
 * level-up. Level state lives in static fields, so Set_Progression can rebuild level, thresholds
 * and reward slot from a saved XP total alone. Add_XP is the entry point during play: it adds XP,
 * starts the Level_Up coroutine once the threshold is crossed, and saves the XP to PlayerPrefs
 * after a short delay. Level-up and "+1 regen" popups grow frame by frame in Update and are then
 * hidden by timed coroutines, the regen one chained after the level-up one. Start_Progression
 * clones both popups' starting transforms, which the animations later restore them from.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Progression : MonoBehaviour
{
	[NonSerialized]
	public static float current_xp;

	[NonSerialized]
	public static float m_previous_level_req;

	[NonSerialized]
	public static int extra_limit_increase;

	public TextMesh current_xp_display;

	public TextMesh current_level_display;

	public Transform OBJ_LEVEL_BAR_PROGRESS;

	public Transform OBJ_LEVEL_STAR;

	[SerializeField]
	private float LEVEL_BAR_SCALE_RATE = 0.67f;

	public Transform OBJ_GIANT_COIN;

	public Transform OBJ_SHOWER_COIN;

	public Transform OBJ_WALL_COIN;

	public Transform OBJ_BONUS_COIN;

	public Transform OBJ_EXTRA_LIMIT_COIN;

	public Transform OBJ_SPECIAL_SHOWER_COIN;

	public Transform TRANS_LEVEL_BONUS_LOCATION;

	[SerializeField]
	private Transform OBJ_PASSPORT_ICON;

	private float m_default_level_text_size;

	private float m_leveL_two_digit_multiplier = 0.9f;

	private float m_leveL_three_digit_multiplier = 0.7f;

	private bool m_updating_xp_pref;

	public bool m_showing_level_up_popup;

	public bool m_level_up_animation_on_screen;

	public bool m_regen_up_animation_on_screen;

	private float TOTAL_LVL_UP_ANIMATION_TIME = 1.4f;

	public Transform TRANS_LEVEL_UP;

	public Transform TRANS_POPUPS;

	private Transform ORIGINAL_XFORM_OF_LEVELUP_MSG;

	private float elapsed_time_lvl_up;

	private bool m_will_show_plus_1_regen_message;

	private bool m_showing_plus_1_regen_popup;

	private float TOTAL_PLUS_1_REGEN_ANIMATION_TIME = 1.4f;

	public Transform TRANS_PLUS_1_REGEN;

	private Transform ORIGINAL_XFORM_OF_PLUS_1_REGEN_MSG;

	private float elapsed_time_plus_1_regen;

	[SerializeField]
	private MeshRenderer levelUpPopupRenderer;

	[SerializeField]
	private MeshRenderer plusoneregenRenderer;

	[SerializeField]
	private GameObject COLLECTIONS_MANAGER;

	private float TIME_BETWEEN_EVENTS = 60f;

	private float m_metrics_timer;

	private int m_xp_gained_since_last_event;

	[SerializeField]
	private Vector3 coin_position = new Vector3(-4.93023f, 1.275003f, 3.0042f);

	[NonSerialized]
	public static int basic_coin_xp = 1;

	[NonSerialized]
	public static int silver_coin_xp = 3;

	[NonSerialized]
	public static int special_non_silver_coin_xp = 5;

	[NonSerialized]
	public static int prize_coin_xp = 10;

	[NonSerialized]
	public static int current_level = 1;

	[NonSerialized]
	public static int level_up_bonus = 1;

	[NonSerialized]
	public static int level_at_which_limit_increases = 5;

	[NonSerialized]
	public static int min_level_15_xp_coin = 6;

	[NonSerialized]
	public static int min_level_30_xp_coin = 15;

	[NonSerialized]
	public static int min_level_50_xp_coin = 20;

	[NonSerialized]
	public static int min_level_75_xp_coin = 50;

	[NonSerialized]
	public static int min_level_100_xp_coin = 75;

	[NonSerialized]
	public static float starting_level_req = 50;

	[NonSerialized]
	public static float level_req = 50;

	[NonSerialized]
	public static float level_req_early_addition = 60;

	[NonSerialized]
	public static int highest_early_level = 3;

	[NonSerialized]
	public static float level_req_increase_coefficient = 110;

	[NonSerialized]
	public static float level_req_increase_multiplier = 1.025f;

	[NonSerialized]
	public static string CURRENT_XP_PLAYER_PREF_KEY = "current_xp";

	public void Awake()
	{
		// Registers this instance so other scripts reach it through GameState.
		GameState.progression_script = this;
	}

	public IEnumerator Start_Progression()
	{
		// Captured before any shrinking, so Display_Current_Progress scales from the true default
		// and repeated calls do not compound.
		m_default_level_text_size = current_level_display.transform.localScale.x;
		Set_Rendering();
		Set_Progression();
		Display_Current_Progress();
		Draw_Level_Up_Coin();
		// The popup transforms are cloned only after this one-second wait, and the hidden clones
		// keep their starting position, rotation and scale.
		yield return new WaitForSeconds(1);
		ORIGINAL_XFORM_OF_LEVELUP_MSG = (Transform)UnityEngine.Object.Instantiate(TRANS_LEVEL_UP, TRANS_LEVEL_UP.position, TRANS_LEVEL_UP.rotation);
		ORIGINAL_XFORM_OF_LEVELUP_MSG.renderer.enabled = false;
		ORIGINAL_XFORM_OF_PLUS_1_REGEN_MSG = (Transform)UnityEngine.Object.Instantiate(TRANS_PLUS_1_REGEN, TRANS_PLUS_1_REGEN.position, TRANS_PLUS_1_REGEN.rotation);
		ORIGINAL_XFORM_OF_PLUS_1_REGEN_MSG.renderer.enabled = false;
	}

	public void Set_Rendering()
	{
		// Higher render queues draw later: the coin icons (7000) end up over the bar (6000), the
		// XP text (6001) over the bar, and the level text and popups (5000) beneath both.
		current_xp_display.renderer.material.color = Color.black;
		current_xp_display.renderer.material.renderQueue = 6001;
		OBJ_LEVEL_BAR_PROGRESS.renderer.material.renderQueue = 6000;
		current_level_display.renderer.material.color = Color.black;
		current_level_display.renderer.material.renderQueue = 5000;
		levelUpPopupRenderer.material.renderQueue = 5000;
		plusoneregenRenderer.material.renderQueue = 5000;
		OBJ_GIANT_COIN.renderer.material.renderQueue = 7000;
		OBJ_SHOWER_COIN.renderer.material.renderQueue = 7000;
		OBJ_WALL_COIN.renderer.material.renderQueue = 7000;
		OBJ_BONUS_COIN.renderer.material.renderQueue = 7000;
		OBJ_EXTRA_LIMIT_COIN.renderer.material.renderQueue = 7000;
		OBJ_SPECIAL_SHOWER_COIN.renderer.material.renderQueue = 7000;
		if (OBJ_PASSPORT_ICON)
		{
			OBJ_PASSPORT_ICON.renderer.material.renderQueue = 7000;
		}
	}

	public static void Set_Progression()
	{
		Loading_Determine_Level_And_Level_Reqs((int)current_xp);
		int bonus_count = 6;
		// Example: level 14 gives (13 % 6) + 1 = slot 2 and 13 / 6 = 2 completed limit increases,
		// matching the sixth-slot rewards granted on leaving levels 6 and 12.
		level_up_bonus = (current_level - 1) % bonus_count + 1;
		extra_limit_increase = (current_level - 1) / bonus_count;
		if ((current_level - 1) % bonus_count > level_at_which_limit_increases)
		{
			extra_limit_increase++;
		}
		MetricsJavascriptInformationConverter.set_player_level(current_level);
	}

	public void Display_Current_Progress()
	{
		// Adding 0.99 before truncating rounds a fractional threshold up, e.g. 345.75 shows as
		// 346.
		int required_xp = (int)(level_req + 0.99f);
		current_xp_display.text = current_xp.ToString() + "/" + required_xp.ToString();
		current_level_display.text = current_level.ToString();
		float text_scale;
		Vector3 bar_local_scale = OBJ_LEVEL_BAR_PROGRESS.localScale;
		// Example: 200 XP with the level starting at 170 and ending at 230 gives 0.67 * 30 / 60 =
		// 0.335.
		bar_local_scale.x = LEVEL_BAR_SCALE_RATE * (current_xp - m_previous_level_req) / (level_req - m_previous_level_req);
		OBJ_LEVEL_BAR_PROGRESS.localScale = bar_local_scale;
		// Three-digit levels get the smaller text and two-digit levels the medium one; one-digit
		// levels leave the scale unchanged.
		if (current_level >= 100)
		{
			text_scale = m_default_level_text_size * m_leveL_three_digit_multiplier;
			current_level_display.transform.localScale = new Vector3(text_scale, text_scale, text_scale);
		}
		else if (current_level >= 10)
		{
			text_scale = m_default_level_text_size * m_leveL_two_digit_multiplier;
			current_level_display.transform.localScale = new Vector3(text_scale, text_scale, text_scale);
		}
	}

	public void Add_XP(int XP)
	{
		current_xp += XP;
		// At most one Level_Up starts per call, however far XP passes the threshold. Level_Up
		// raises level_req before its first yield, so the threshold has already moved when the
		// next call checks it.
		if (current_xp >= level_req)
		{
			StartCoroutine_Auto(Level_Up());
			// The saved value is only ever raised here, so the stored XP grows until
			// Reset_Progression clears it.
			if (current_xp > PlayerPrefs.GetInt(GameState.game_type + "_" + CURRENT_XP_PLAYER_PREF_KEY, 0))
			{
				PlayerPrefs.SetInt(GameState.game_type + "_" + CURRENT_XP_PLAYER_PREF_KEY, (int)current_xp);
			}
		}
		m_xp_gained_since_last_event += XP;
		Display_Current_Progress();
		// Debounced: only the first call in a two-second window waits, then it saves whatever
		// current_xp holds at that moment.
		StartCoroutine_Auto(Update_XP_Pref());
	}

	public IEnumerator Update_XP_Pref()
	{
		if (!m_updating_xp_pref)
		{
			m_updating_xp_pref = true;
			yield return new WaitForSeconds(2);
			m_updating_xp_pref = false;
			if (current_xp > PlayerPrefs.GetInt(GameState.game_type + "_" + CURRENT_XP_PLAYER_PREF_KEY, 0))
			{
				PlayerPrefs.SetInt(GameState.game_type + "_" + CURRENT_XP_PLAYER_PREF_KEY, (int)current_xp);
			}
		}
	}

	/// <summary>
	/// Rebuilds level, start and end thresholds from an XP total. Example: 200 XP passes 50 and 110
	/// and 170 in the early loop, ending at level 4 with the level starting at 170 and req 230;
	/// from there each step is req * 1.025 + 110, so the next is 345.75.
	/// </summary>
	public static void Loading_Determine_Level_And_Level_Reqs(int experience)
	{
		m_previous_level_req = 0;
		level_req = starting_level_req;
		current_level = 1;
		for (; current_level <= highest_early_level; current_level++)
		{
			if (experience < level_req)
			{
				// Returning inside the loop leaves current_level at the level whose threshold was
				// not reached.
				return;
			}
			m_previous_level_req = level_req;
			level_req += level_req_early_addition;
		}
		while (experience >= level_req)
		{
			m_previous_level_req = level_req;
			level_req = level_req * level_req_increase_multiplier + level_req_increase_coefficient;
			current_level++;
		}
	}

	/// <summary>
	/// Called after current_level has been raised, so levels up to highest_early_level + 1 use the
	/// flat 60 addition. This matches the loader: reaching level 4 gives 170 + 60 = 230, and
	/// reaching level 5 gives 230 * 1.025 + 110.
	/// </summary>
	public void Set_Level_Req_When_Leveling_Up()
	{
		if (current_level <= highest_early_level + 1)
		{
			m_previous_level_req = level_req;
			level_req += level_req_early_addition;
		}
		else
		{
			m_previous_level_req = level_req;
			level_req = level_req * level_req_increase_multiplier + level_req_increase_coefficient;
		}
	}

	public IEnumerator Level_Up()
	{
		// The message coroutine runs until its first wait, playing the sound; the popup itself
		// appears 0.25 s later.
		StartCoroutine_Auto(Draw_Level_Up_Message());
		current_level++;
		Display_Current_Progress();
		Set_Level_Req_When_Leveling_Up();
		StartCoroutine_Auto(GameState.game_script.Fireworks());
		MetricsJavascriptInformationConverter.set_player_level(current_level);
		MetricsJavascriptInformationConverter metrics = new MetricsJavascriptInformationConverter();
		metrics.add_param("Machine", Application.loadedLevelName, false);
		metrics.track_event("Level_Up", "Stats", "Level", string.Empty);
		GameState.send_mean_information_event();
		// Only reported when coins were collected, which keeps the division off zero. Example: 30
		// collected and 10 guttered gives 30 / 40 * 100 = 75.
		float collected_coins = Pan_Player.get_collected_coins();
		if (collected_coins > 0)
		{
			float guttered_coins = Pan_Carnie.get_guttered_coins();
			float total_coins = collected_coins + guttered_coins;
			float success_percent = collected_coins / total_coins * 100;
			metrics.track_event("CoinCollectRatio", "Gameplay", "CoinSuccess", string.Empty, (int)success_percent);
		}
		// The reward is granted about 1.1 s after the level-up, once the fireworks sound has
		// started.
		yield return new WaitForSeconds(0.1f);
		GameState.sound_script.play_character_sfx("fireworks");
		yield return new WaitForSeconds(1);
		// Each branch grants its reward and moves to the next slot, and slot 6 wraps back to 1, so
		// rewards cycle in a fixed order of six.
		if (level_up_bonus == 1)
		{
			GameState.game_script.Fill_Holes_Start();
			level_up_bonus = 2;
		}
		else if (level_up_bonus == 2)
		{
			StartCoroutine_Auto(GameState.spawner_script.Coin_Shower());
			level_up_bonus = 3;
		}
		else if (level_up_bonus == 3)
		{
			StartCoroutine_Auto(GameState.spawner_script.Spawn_Giant_Coin());
			level_up_bonus = 4;
		}
		else if (level_up_bonus == 4)
		{
			Silver_Coin_Bonus();
			level_up_bonus = 5;
		}
		else if (level_up_bonus <= 5)
		{
			GameState.spawner_script.Coin_Gift();
			level_up_bonus = 6;
		}
		else if (level_up_bonus <= 6)
		{
			extra_limit_increase++;
			level_up_bonus = 1;
			// The "+1 regen" popup is queued rather than shown now; Remove_Level_Up_Message starts
			// it after the level-up popup is hidden.
			m_will_show_plus_1_regen_message = true;
			MetricsJavascriptInformationConverter regen_metrics = new MetricsJavascriptInformationConverter();
			regen_metrics.add_param("Machine", Application.loadedLevelName);
			regen_metrics.add_param("Current_Increase", extra_limit_increase.ToString());
			regen_metrics.track_event("RegenLimitIncreased", "Stats", "RegenLimit", "LevelUp");
		}
		// In the "China" game type every level-up from 50 onward calls ObtainPassport and
		// refreshes the unlocking display.
		if (current_level >= 50 && GameState.game_type == "China")
		{
			GameState.machine_unlocking_manager_script.ObtainPassport();
			GameState.collections_manager_script.gameObject.SendMessage("Update_Unlocking_Display_Values");
		}
		// Redrawn after the slot has advanced, so the icon shows the reward of the next level-up.
		Draw_Level_Up_Coin();
	}

	public void override_level_up_coin_icon_default_position(Vector3 pos)
	{
		coin_position = pos;
	}

	public void Draw_Level_Up_Coin()
	{
		// At level 49 the next level-up reaches 50, so the passport icon takes the bonus spot and
		// every coin icon is moved away.
		if (GameState.game_type == "China" && current_level == 49)
		{
			OBJ_PASSPORT_ICON.position = TRANS_LEVEL_BONUS_LOCATION.position;
			OBJ_WALL_COIN.position = new Vector3(0, 20, 0);
			OBJ_SHOWER_COIN.position = new Vector3(0, 20, 0);
			OBJ_GIANT_COIN.position = new Vector3(0, 20, 0);
			OBJ_BONUS_COIN.position = new Vector3(0, 20, 0);
			OBJ_SPECIAL_SHOWER_COIN.position = new Vector3(0, 20, 0);
			OBJ_EXTRA_LIMIT_COIN.position = new Vector3(0, 20, 0);
		}
		else
		{
			if (OBJ_PASSPORT_ICON)
			{
				OBJ_PASSPORT_ICON.localPosition = new Vector3(0, 20, 0);
			}
			// The icon matching the current slot goes to the bonus location; the others are parked
			// at y = 20.
			OBJ_WALL_COIN.position = level_up_bonus != 1 ? new Vector3(0, 20, 0) : TRANS_LEVEL_BONUS_LOCATION.position;
			OBJ_SHOWER_COIN.position = level_up_bonus != 2 ? new Vector3(0, 20, 0) : TRANS_LEVEL_BONUS_LOCATION.position;
			OBJ_GIANT_COIN.position = level_up_bonus != 3 ? new Vector3(0, 20, 0) : TRANS_LEVEL_BONUS_LOCATION.position;
			OBJ_BONUS_COIN.position = level_up_bonus != 4 ? new Vector3(0, 20, 0) : TRANS_LEVEL_BONUS_LOCATION.position;
			OBJ_SPECIAL_SHOWER_COIN.position = level_up_bonus != 5 ? new Vector3(0, 20, 0) : TRANS_LEVEL_BONUS_LOCATION.position;
			OBJ_EXTRA_LIMIT_COIN.position = level_up_bonus != 6 ? new Vector3(0, 20, 0) : TRANS_LEVEL_BONUS_LOCATION.position;
		}
	}

	public void Silver_Coin_Bonus()
	{
		// Seven random coins become silver: three calls pass true and four pass false.
		GameState.spawner_script.Convert_Random_Coin_To_Specific_Special(GameState.Silver_Coin_Index, true);
		GameState.spawner_script.Convert_Random_Coin_To_Specific_Special(GameState.Silver_Coin_Index, true);
		GameState.spawner_script.Convert_Random_Coin_To_Specific_Special(GameState.Silver_Coin_Index, true);
		GameState.spawner_script.Convert_Random_Coin_To_Specific_Special(GameState.Silver_Coin_Index, false);
		GameState.spawner_script.Convert_Random_Coin_To_Specific_Special(GameState.Silver_Coin_Index, false);
		GameState.spawner_script.Convert_Random_Coin_To_Specific_Special(GameState.Silver_Coin_Index, false);
		GameState.spawner_script.Convert_Random_Coin_To_Specific_Special(GameState.Silver_Coin_Index, false);
	}

	public void Reset_Progression()
	{
		// Clears the saved XP and the in-memory total; level and thresholds are not recomputed
		// here.
		PlayerPrefs.SetInt(GameState.game_type + "_" + CURRENT_XP_PLAYER_PREF_KEY, 0);
		current_xp = 0;
	}

	public void Update()
	{
		// Only one popup animates at a time, and the level-up popup takes priority.
		if (m_showing_level_up_popup)
		{
			Animate_Level_Up_Message();
		}
		else if (m_showing_plus_1_regen_popup)
		{
			Animate_Plus_1_Regen_Message();
		}
		m_metrics_timer += Time.deltaTime;
		// About once a minute it reports the XP gained since the last report, then resets the
		// timer and counter.
		if (m_metrics_timer > TIME_BETWEEN_EVENTS)
		{
			MetricsJavascriptInformationConverter metrics = new MetricsJavascriptInformationConverter();
			metrics.add_param("Machine", Application.loadedLevelName);
			metrics.track_event("XPGained", "Stats", "XP", string.Empty, m_xp_gained_since_last_event);
			m_metrics_timer = 0;
			m_xp_gained_since_last_event = 0;
		}
	}

	public void Animate_Level_Up_Message()
	{
		elapsed_time_lvl_up += Time.deltaTime;
		// Scale grows linearly from zero to the cloned original scale over 1.4 s, e.g. half size
		// at 0.7 s.
		float progress = elapsed_time_lvl_up / TOTAL_LVL_UP_ANIMATION_TIME;
		if (progress > 1f)
		{
			// Once past full time, the flag is cleared so this runs only once per popup. The
			// transform snaps back to the clone's values, and removal is scheduled.
			m_showing_level_up_popup = false;
			StartCoroutine_Auto(Remove_Level_Up_Message());
			TRANS_LEVEL_UP.position = ORIGINAL_XFORM_OF_LEVELUP_MSG.position;
			TRANS_LEVEL_UP.rotation = ORIGINAL_XFORM_OF_LEVELUP_MSG.rotation;
			TRANS_LEVEL_UP.localScale = ORIGINAL_XFORM_OF_LEVELUP_MSG.localScale;
		}
		else
		{
			TRANS_LEVEL_UP.localScale = ORIGINAL_XFORM_OF_LEVELUP_MSG.localScale * progress;
		}
	}

	public void Animate_Plus_1_Regen_Message()
	{
		elapsed_time_plus_1_regen += Time.deltaTime;
		float progress = elapsed_time_plus_1_regen / TOTAL_PLUS_1_REGEN_ANIMATION_TIME;
		if (progress > 1f)
		{
			m_showing_plus_1_regen_popup = false;
			StartCoroutine_Auto(Remove_Plus_1_Regen_Message());
			TRANS_PLUS_1_REGEN.position = ORIGINAL_XFORM_OF_PLUS_1_REGEN_MSG.position;
			TRANS_PLUS_1_REGEN.rotation = ORIGINAL_XFORM_OF_PLUS_1_REGEN_MSG.rotation;
			TRANS_PLUS_1_REGEN.localScale = ORIGINAL_XFORM_OF_PLUS_1_REGEN_MSG.localScale;
		}
		else
		{
			TRANS_PLUS_1_REGEN.localScale = ORIGINAL_XFORM_OF_PLUS_1_REGEN_MSG.localScale * progress;
		}
	}

	public IEnumerator Draw_Level_Up_Message()
	{
		GameState.sound_script.play_menu_sfx("level_up");
		yield return new WaitForSeconds(0.25f);
		TRANS_LEVEL_UP.gameObject.active = true;
		m_showing_level_up_popup = true;
		// Stays true through the growth and the two-second hold, until Remove_Level_Up_Message
		// clears it.
		m_level_up_animation_on_screen = true;
		elapsed_time_lvl_up = 0;
		// Places the popup one unit in front of the popups anchor, starting at zero scale so the
		// animation grows it.
		TRANS_LEVEL_UP.position = TRANS_POPUPS.transform.position + TRANS_POPUPS.transform.forward;
		TRANS_LEVEL_UP.localScale = new Vector3(0, 0, 0);
	}

	public IEnumerator Remove_Level_Up_Message()
	{
		yield return new WaitForSeconds(2);
		m_level_up_animation_on_screen = false;
		TRANS_LEVEL_UP.gameObject.active = false;
		// The regen flag is raised here, before its popup appears, and stays up until
		// Remove_Plus_1_Regen_Message clears it.
		if (m_will_show_plus_1_regen_message)
		{
			m_will_show_plus_1_regen_message = false;
			m_regen_up_animation_on_screen = true;
			StartCoroutine_Auto(Draw_Plus_1_Regen_Message());
		}
	}

	public IEnumerator Draw_Plus_1_Regen_Message()
	{
		yield return new WaitForSeconds(0.25f);
		TRANS_PLUS_1_REGEN.gameObject.active = true;
		m_showing_plus_1_regen_popup = true;
		elapsed_time_plus_1_regen = 0;
		TRANS_PLUS_1_REGEN.position = TRANS_POPUPS.transform.position + TRANS_POPUPS.transform.forward;
		TRANS_PLUS_1_REGEN.localScale = new Vector3(0, 0, 0);
	}

	public IEnumerator Remove_Plus_1_Regen_Message()
	{
		// The sound plays as the full-size regen popup starts its two-second hold.
		GameState.sound_script.play_character_sfx("prize_recieved");
		yield return new WaitForSeconds(2);
		m_regen_up_animation_on_screen = false;
		TRANS_PLUS_1_REGEN.gameObject.active = false;
	}
}
