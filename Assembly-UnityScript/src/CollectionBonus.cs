/*
 * Turns per-game-type collection progress, read as integer prefs through sTools.Get_Pref, into
 * gameplay bonus values such as coin regeneration rates, wall duration, special coin value
 * increases and side-save chances. Each Set_ method first fixes the bonus system through
 * Choose_New_Or_Old_Bonus, then reads the pref that GameState.game_type selects into a static
 * index. Each Get_ method uses that index to look up the old or the new table, as
 * use_new_bonus_values picks. Set_All_Bonus_Indexes runs every setter, and until it runs the
 * indexes stay at zero. The side-save checks and tier-change handlers pass an increment and a
 * guarantee from the tables to ProgressiveChance components found by FindProgressiveChanceScripts.
 */
using UnityEngine;

[System.Serializable]
public class CollectionBonus : MonoBehaviour
{
/// <summary>
/// Filled by FindProgressiveChanceScripts from the object named ChanceToSaveSpecialCoin; while it
/// is null, Get_Should_Save_Special_Coin_From_Side logs an error and answers false.
/// </summary>
static public ProgressiveChance save_coins_from_side_chance_script;
/// <summary>
/// Filled from the object named ChanceToSavePrize; only the new bonus system rolls prizes through
/// it, while the old system decides by index alone.
/// </summary>
static public ProgressiveChance save_prizes_from_side_chance_script;

/// <summary>
/// Set by Set_All_Bonus_Indexes to how many of eight bonus indexes are above zero, capped at 5; the
/// giant coin, XP and prize-saving values are not counted.
/// </summary>
static public int initial_bonuses_unlocked;

//The amount of bonuses we get depends on our game type and how long we've been playing that game type.
static private int coin_regen_bonus_index;
/// <summary>
/// For China the three parts are summed into coin_regen_bonus_index; other game types leave them
/// untouched.
/// </summary>
static private int coin_regen_bonus_index_a;
static private int coin_regen_bonus_index_b;
static private int coin_regen_bonus_index_c;

static private int coin_walls_bonus_index;
static private int special_coin_value_bonus_index;
static private int drop_frequency_bonus_index;
static private int regen_limit_bonus_index;
static private int coin_shower_bonus_index;
static private int new_silver_coin_collection_bonus_index;
static private int silver_coin_collection_bonus_index;
static private int save_prizes_from_sides_bonus_index;
static private int save_special_coins_from_sides_bonus_index;

/// <summary>
/// Stays false unless Choose_New_Or_Old_Bonus finds the PlayerPrefs key use_new_weaker_cbonuses;
/// this class sets it only to true and only once.
/// </summary>
public static bool use_new_bonus_values = false;
/// <summary>
/// Makes Choose_New_Or_Old_Bonus run its check once per run, so the system chosen at the first Set_
/// call holds even if the pref key appears later.
/// </summary>
static bool m_did_choose_bonus_system = false;

static private int new_giant_coin_bonus_coins = 0;
static private int new_bonus_xp_for_prizes_and_special_coins = 0;

/// <summary>
/// No bonus table has more than 19 entries, so no real index exceeds 100, and
/// On_Collection_Tier_Increased resets nothing until On_Collection_Tier_Will_Increase has stored a
/// real index here.
/// </summary>
static private int m_previous_save_prizes_from_sides_bonus_index = 100; //Using 100 as a non-existant value at the beginning of the game
static private int m_previous_save_special_coins_from_sides_bonus_index = 100; //Using 100 as a non-existant value at the beginning of the game

/// <summary>
/// New regen tables have 19 entries each, so coin_regen_bonus_index must stay 0 to 18; for China it
/// is a sum of three prefs, e.g. 2+3+1 = 6 gives 26 seconds online and 7.5 minutes offline here.
/// </summary>
static private int[] new_bonus_online_seconds_per_coin = {30,29,28,28,27,27,26,26,25,25,24,24,23,23,22,22,21,21,20};
static private float[] new_bonus_offline_minutes_per_coin = {9f,8.5f,8.5f,8f,8f,7.5f,7.5f,7f,7f,6.5f,6.5f,6f,6f,5.5f,5.5f,5f,5f,4.5f,4.5f};
static private float[] new_bonus_walls_duration = { 19.0f, 20.0f, 20.5f, 21.0f, 21.5f, 22.0f, 22.5f};
static private int[] new_bonus_red_coin_value_increase = {0, 1, 1, 1, 2, 2, 2};
static private int[] new_bonus_blue_coin_value_increase = {0, 1, 1, 2, 2, 3, 3};
static private int[] new_bonus_lightblue_coin_value_increase = {0, 1, 2, 2, 3, 3, 3};
static private int[] new_bonus_trapdoor_coin_value_increase = {0, 1, 1, 1, 1, 2, 2};
static private int[] new_bonus_giant_coin_value_increase = {0, 1, 2, 2, 3, 3, 4};
static private int[] new_bonus_gift_coin_value_increase = {0, 1, 1, 2, 2, 3, 3};
static private int[] new_bonus_XP_coin_value_increase = {0, 0, 1, 1, 1, 2, 2};
static private int[] new_bonus_GC_coin_value_increase = {0, 1, 1, 2, 2, 3, 3};
static private int[] new_bonus_special_drop_frequency_modifier = {0, 4, 5, 5, 6, 6, 7};
static private int[] new_bonus_coin_shower_amount = {0, 2, 3, 4, 5, 6, 7};
static private float[] new_bonus_chance_to_change_to_silver_or_ninja = { 0f, 0.015f, 0.016f, 0.018f, 0.019f, 0.02f, 0.021f};
static private int[] new_bonus_save_prize_from_side_increment = { 0, 3, 4, 5, 6, 8, 9};
static private int[] new_bonus_save_prize_from_side_guarantee = { 0, 8, 8, 8, 8, 8, 8 };
static private int[] new_bonus_save_special_coins_from_side_increment = { 0, 2, 2, 3, 4, 5, 6 };
static private int[] new_bonus_save_special_coins_from_side_guarantee = { 0, 15, 14, 14, 11, 11, 11 };
private int[] new_p_bonus_save_coins_from_side_chance_increment = { 0, 5, 6, 7, 8, 9, 10 };
private int[] new_p_bonus_save_coins_from_side_chance_guarantee = { 0, 7, 7, 7, 7, 7, 7 };

/// <summary>
/// Old regen tables share the 19-entry layout; the same index 6 gives 22 seconds online and 6
/// minutes offline, and Get_Offline_Coin_Regen_Rate widens the int minutes to float.
/// </summary>
static private int[] bonus_online_seconds_per_coin = {30,27,26,25,24,23,22,21,20,19,18,17,16,15,14,13,12,11,10};
static private int[] bonus_offline_minutes_per_coin = {9,8,8,7,7,6,6,5,5,4,4,4,3,3,3,2,2,2,1};
static private int[] bonus_walls_duration = {20, 23, 24, 25, 26, 27, 28};
static private int[] bonus_red_coin_value_increase = {0, 2, 3, 3, 3, 3, 4};
static private int[] bonus_blue_coin_value_increase = {0, 2, 2, 3, 3, 3, 3};
static private int[] bonus_lightblue_coin_value_increase = {0, 2, 2, 2, 3, 3, 3};
static private int[] bonus_silver_coin_value_increase = {0, 1, 1, 1, 1, 2, 2};
static private int[] bonus_trapdoor_coin_value_increase = {0, 1, 1, 1, 1, 2, 2};
static private int[] bonus_giant_coin_value_increase = {0, 2, 3, 3, 4, 4, 5};
static private int[] bonus_gift_coin_value_increase = {0, 1, 1, 2, 2, 3, 3};
static private int[] bonus_XP_coin_value_increase = {0, 1, 1, 1, 1, 2, 2};
static private int[] bonus_GC_coin_value_increase = {0, 1, 1, 1, 1, 2, 2};
static private int[] bonus_special_drop_frequency_modifier = {0, 5, 7, 9, 10, 11, 12};
/// <summary>
/// Old regen limit for Japan and Europe; any other game type reads the China table, whose last
/// entry is 99999 instead of 75.
/// </summary>
static private int[] bonus_coin_regen_limit_japan_and_europe = { 40, 50, 55, 60, 65, 70, 75 };
static private int[] bonus_coin_regen_limit_china = { 40, 50, 55, 60, 65, 70, 99999 };
static private int[] bonus_coin_shower_amount = {0, 2, 3, 4, 5, 6, 7};
static private float[] bonus_chance_to_change_to_silver_or_ninja = { 0f, 0.03f, 0.045f, 0.06f, 0.08f, 0.09f, 0.1f};
/// <summary>
/// In the old system, indexes 0 and 1 both pass an increment and a guarantee of 0 to
/// ProgressiveChance.Get_Is_Success.
/// </summary>
static private int[] bonus_save_special_coins_from_side_increment = { 0, 0, 3, 7, 11, 23, 45 };
static private int[] bonus_save_special_coins_from_side_guarantee = { 0, 0, 10, 12, 11, 5, 3 };
static private int giant_coin_bonus_coins = 0;
static private int bonus_xp_for_prizes_and_special_coins = 0;


/// <summary>
/// Seconds per regenerated coin while playing; one coin_regen_bonus_index serves both systems and
/// the flag only picks the table, e.g. index 0 gives 30 in both.
/// </summary>
static public int Get_Online_Coin_Regen_Rate()
{
	if (use_new_bonus_values == false)
		return bonus_online_seconds_per_coin[coin_regen_bonus_index];
	else
		return  new_bonus_online_seconds_per_coin[coin_regen_bonus_index];
}

/// <summary>
/// Minutes per regenerated coin while away, e.g. index 0 gives 9 in both systems and index 18 gives
/// 1 in the old and 4.5 in the new.
/// </summary>
static public float Get_Offline_Coin_Regen_Rate()
{
	if (use_new_bonus_values == false)
		return  bonus_offline_minutes_per_coin[coin_regen_bonus_index];
	else
		return  new_bonus_offline_minutes_per_coin[coin_regen_bonus_index];
}

/// <summary>
/// Wall duration for coin_walls_bonus_index 0 to 6; old entries are ints widened to float, e.g.
/// index 1 is 23 in the old table and 20 in the new.
/// </summary>
static public float Get_Current_Walls_Duration()
{
	if (use_new_bonus_values == false)
		return  bonus_walls_duration[coin_walls_bonus_index];
	else
		return  new_bonus_walls_duration[coin_walls_bonus_index];
}

/// <summary>
/// Matches coin_type against lowercase names with case-sensitive string equality; an unknown name
/// logs an error and adds 0 instead of throwing.
/// </summary>
static public int Get_Current_Special_Coin_Value_Bonus(string coin_type)
{
	if (use_new_bonus_values == false)
	{
		if (coin_type == "silver")
			return bonus_silver_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "xp")
			return bonus_XP_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "red")
			return bonus_red_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "blue")
			return bonus_blue_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "giant")
			return bonus_giant_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "gift")
			return bonus_gift_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "lightblue")
			return bonus_lightblue_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "trapdoor")
			return bonus_trapdoor_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "gc")
			return bonus_GC_coin_value_increase[special_coin_value_bonus_index];
		else
		{
			Debug.LogError("coin_type does not seem to exist");
			return 0;
		}
	}
	else
	{
		// The new system gives silver coins no value increase at any index.
		if (coin_type == "silver")
			return 0;
		else if (coin_type == "xp")
			return new_bonus_XP_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "red")
			return new_bonus_red_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "blue")
			return new_bonus_blue_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "giant")
			return new_bonus_giant_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "gift")
			return new_bonus_gift_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "lightblue")
			return new_bonus_lightblue_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "trapdoor")
			return new_bonus_trapdoor_coin_value_increase[special_coin_value_bonus_index];
		else if (coin_type == "gc")
			return new_bonus_GC_coin_value_increase[special_coin_value_bonus_index];
		else
		{
			Debug.LogError("coin_type does not seem to exist");
			return 0;
		}
	}
}

/// <summary>
/// Same index, different strength per system, e.g. index 3 gives 9 in the old table and 5 in the
/// new.
/// </summary>
static public int Get_Current_Drop_Frequency_Modifier()
{
	if (use_new_bonus_values == false)
		return bonus_special_drop_frequency_modifier[drop_frequency_bonus_index];
	else
		return new_bonus_special_drop_frequency_modifier[drop_frequency_bonus_index];
}

static public int Get_Current_Bonus_Regen_Limit()
{
	if(use_new_bonus_values == false)
	{	
		// The old limit depends on both index and game type: index 2 gives 55 everywhere, but
		// index 6 gives 75 for Japan or Europe and 99999 otherwise.
		return GameState.game_type == "Japan" || GameState.game_type == "Europe" ? bonus_coin_regen_limit_japan_and_europe[regen_limit_bonus_index] : bonus_coin_regen_limit_china[regen_limit_bonus_index];
	}
	else
	{
		// The new system ignores regen_limit_bonus_index and returns the first China entry, 40,
		// for every game type.
		return bonus_coin_regen_limit_china[0];
	}
}

static public int Get_Current_Coin_Shower_Bonus_Amount()
{
	if(use_new_bonus_values == false)
		return bonus_coin_shower_amount[coin_shower_bonus_index];
	else
		return new_bonus_coin_shower_amount[coin_shower_bonus_index];
}

/// <summary>
/// Set_Giant_Coin_Bonus_Coins copies the value into both fields, so either branch returns the same
/// raw pref value, which is 0 for China.
/// </summary>
static public int Get_Current_Giant_Coin_Bonus_Coins_Value()
{
	if (use_new_bonus_values == false)
		return giant_coin_bonus_coins;
	else
		return new_giant_coin_bonus_coins;
}

/// <summary>
/// Adds 1 to the stored pref, so with no saved progress the result is 1, and a pref of 2 yields 3.
/// </summary>
static public int Get_Current_XP_Bonus_Value()
{
	if (use_new_bonus_values == false)
		return bonus_xp_for_prizes_and_special_coins + 1;
	else
		return new_bonus_xp_for_prizes_and_special_coins + 1;
}

/// <summary>
/// Only Japan reads a pref for this index; China and Europe force 0, which is a chance of 0 in both
/// tables.
/// </summary>
static public float Get_Chance_To_Change_To_Silver_Or_Ninja()
{
	if (use_new_bonus_values == false)
		return bonus_chance_to_change_to_silver_or_ninja[silver_coin_collection_bonus_index];
	else
		return new_bonus_chance_to_change_to_silver_or_ninja[silver_coin_collection_bonus_index];
}

/// <summary>
/// The new system asks the prize chance script with the increment and guarantee for the current
/// index; the old system never rolls.
/// </summary>
static public bool Get_Should_Save_Prize_From_Side()
{
	int increment = 0;
	int guarantee = 0;
	if (use_new_bonus_values == true)
	{
		increment = new_bonus_save_prize_from_side_increment[save_prizes_from_sides_bonus_index];
		guarantee = new_bonus_save_prize_from_side_guarantee[save_prizes_from_sides_bonus_index];
			// A missing script is logged and control falls through to the final false.
			if (save_prizes_from_side_chance_script == null)
				Debug.LogError("GameState.save_prizes_from_side_chance_script not set");
			else
				return save_prizes_from_side_chance_script.Get_Is_Success(increment, guarantee);
	}
	else
	{
		// The old system has no randomness: any index above zero saves every prize.
		return save_prizes_from_sides_bonus_index > 0;
	}
	return false;
}

static public bool Get_Should_Save_Special_Coin_From_Side(bool is_silver_or_ninja_coin)
{
	int increment = 0;
	int guarantee = 0;
	if (use_new_bonus_values == true)
	{
		// The new system never saves silver or ninja coins from the sides; they return before the
		// chance script is consulted.
		if (is_silver_or_ninja_coin == true)
			return false;

		increment = new_bonus_save_special_coins_from_side_increment[save_special_coins_from_sides_bonus_index];
		guarantee = new_bonus_save_special_coins_from_side_guarantee[save_special_coins_from_sides_bonus_index];
	}
	else
	{
		// The old system feeds its own tables, where indexes 0 and 1 both give increment 0 and
		// guarantee 0.
		increment = bonus_save_special_coins_from_side_increment[save_special_coins_from_sides_bonus_index];
		guarantee = bonus_save_special_coins_from_side_guarantee[save_special_coins_from_sides_bonus_index];
	}

	// Both systems roll through the same special-coin chance script; without it the method logs
	// and answers false.
	if (save_coins_from_side_chance_script == null)
	{
		Debug.LogError("save_coins_from_side_chance_script not set");
	}
	else
	{
		return save_coins_from_side_chance_script.Get_Is_Success(increment, guarantee);
	}

	return false;
}

/// <summary>
/// China splits the regen bonus over three prefs and adds them; Japan and Europe read one pref
/// each; any other game type keeps the previous index.
/// </summary>
static public void Set_Coin_Regeneration_Index()
{
	Choose_New_Or_Old_Bonus();

	if (GameState.game_type == "China")
	{
		coin_regen_bonus_index_a = sTools.Get_Pref("signsa_cbonus", 0);
		coin_regen_bonus_index_b = sTools.Get_Pref("signsb_cbonus", 0);
		coin_regen_bonus_index_c = sTools.Get_Pref("signsc_cbonus", 0);
		coin_regen_bonus_index = coin_regen_bonus_index_a + coin_regen_bonus_index_b + coin_regen_bonus_index_c;
	}
	else if (GameState.game_type == "Japan")
		coin_regen_bonus_index = sTools.Get_Pref("sushi_cbonus", 0);
	else if (GameState.game_type == "Europe")
		coin_regen_bonus_index = sTools.Get_Pref("germany_cbonus", 0);
}

/// <summary>
/// Like the other setters, an unrecognised game type leaves the index as it was rather than
/// resetting it.
/// </summary>
static public void Set_Current_Barrier_Duration_Index()
{
	Choose_New_Or_Old_Bonus();

	if (GameState.game_type == "China")
		coin_walls_bonus_index = sTools.Get_Pref("japanese_cbonus", 0);
	else if (GameState.game_type == "Japan")
		coin_walls_bonus_index = sTools.Get_Pref("pagoda_cbonus", 0);
	else if (GameState.game_type == "Europe")
		coin_walls_bonus_index = sTools.Get_Pref("france_cbonus", 0);
}

static public void Set_Current_Special_Coin_Value_Index()
{
	Choose_New_Or_Old_Bonus();

	if (GameState.game_type == "China")
		special_coin_value_bonus_index = sTools.Get_Pref("fireworks_cbonus", 0);
	else if (GameState.game_type == "Japan")
		special_coin_value_bonus_index = sTools.Get_Pref("sumo_cbonus", 0);
	else if (GameState.game_type == "Europe")
		special_coin_value_bonus_index = sTools.Get_Pref("england_cbonus", 0);
}

static public void Set_Current_Drop_Frequency_Index()
{
	Choose_New_Or_Old_Bonus();

	if (GameState.game_type == "China")
		drop_frequency_bonus_index = sTools.Get_Pref("rabbits_cbonus", 0);
	else if (GameState.game_type == "Japan")
		drop_frequency_bonus_index = sTools.Get_Pref("dress_cbonus", 0);
	else if (GameState.game_type == "Europe")
		drop_frequency_bonus_index = sTools.Get_Pref("scotland_cbonus", 0);
}

/// <summary>
/// set_to_zero forces index 0 regardless of saved progress; in the old system that gives the first
/// table entry, 40.
/// </summary>
static public void Set_Current_Coin_Regeneration_Limit_Index(bool set_to_zero)
{
	Choose_New_Or_Old_Bonus();

	if (set_to_zero == true)
	{
		regen_limit_bonus_index = 0;
	}
	else if (GameState.game_type == "China")
	{
		// The same prefs (dragons, monster, switzerland) also set the prize-saving index when the
		// new system is active.
		regen_limit_bonus_index = sTools.Get_Pref("dragons_cbonus", 0);
	}
	else if (GameState.game_type == "Japan")
	{
		regen_limit_bonus_index = sTools.Get_Pref("monster_cbonus", 0);
	}
	else if (GameState.game_type == "Europe")
	{
		regen_limit_bonus_index = sTools.Get_Pref("switzerland_cbonus", 0);
	}
}

static public void Set_Current_Coin_Shower_Index()
{
	Choose_New_Or_Old_Bonus();
	if (GameState.game_type == "China")
		coin_shower_bonus_index = sTools.Get_Pref("lanterns_cbonus", 0);
	else if (GameState.game_type == "Japan")
		coin_shower_bonus_index = sTools.Get_Pref("bonsai_tree_cbonus", 0);
	else if (GameState.game_type == "Europe")
		coin_shower_bonus_index = sTools.Get_Pref("italy_cbonus", 0);
}

static public void Set_Giant_Coin_Bonus_Coins()
{
	Choose_New_Or_Old_Bonus();

	if (GameState.game_type == "China")
		giant_coin_bonus_coins = 0;
	else if (GameState.game_type == "Japan")
		giant_coin_bonus_coins = sTools.Get_Pref("origami_cbonus", 0);
	else if (GameState.game_type == "Europe")
		giant_coin_bonus_coins = sTools.Get_Pref("netherlands_cbonus", 0);

	// Copying into the new field keeps Get_Current_Giant_Coin_Bonus_Coins_Value equal under both
	// systems.
	new_giant_coin_bonus_coins = giant_coin_bonus_coins;
}

static public void Set_Current_XP_Bonus_Value()
{
	Choose_New_Or_Old_Bonus();

	if (GameState.game_type == "China")
		bonus_xp_for_prizes_and_special_coins = 0;
	else if (GameState.game_type == "Japan")
		bonus_xp_for_prizes_and_special_coins = sTools.Get_Pref("armor_cbonus", 0);
	else if (GameState.game_type == "Europe")
		bonus_xp_for_prizes_and_special_coins = sTools.Get_Pref("ireland_cbonus", 0);

	// Same copy as for giant coins, so Get_Current_XP_Bonus_Value does not depend on the chosen
	// system.
	new_bonus_xp_for_prizes_and_special_coins = bonus_xp_for_prizes_and_special_coins;
}

static public void Set_Silver_Or_Ninja_Coin_Chance_Bonus_Value()
{
	Choose_New_Or_Old_Bonus();

	if (GameState.game_type == "Japan")
		silver_coin_collection_bonus_index = sTools.Get_Pref("ninja_cbonus", 0);
	else if(GameState.game_type == "China")
		silver_coin_collection_bonus_index = 0;
	else if (GameState.game_type == "Europe")
		silver_coin_collection_bonus_index = 0;
}

static public void Set_Chance_To_Save_Prize_And_Special_Coins_Index()
{
	Choose_New_Or_Old_Bonus();

	// In the new system, prize saving follows the regen-limit prefs and special-coin saving
	// follows its own prefs; in the old system one pref drives both.
	if(use_new_bonus_values == true)
	{
		if (GameState.game_type == "China")
		{
			save_prizes_from_sides_bonus_index = sTools.Get_Pref("dragons_cbonus", 0);
			save_special_coins_from_sides_bonus_index = sTools.Get_Pref("fans_cbonus", 0);
		}
		else if (GameState.game_type == "Japan")
		{
			save_prizes_from_sides_bonus_index = sTools.Get_Pref("monster_cbonus", 0);
			save_special_coins_from_sides_bonus_index = sTools.Get_Pref("ships_cbonus", 0);
		}
		else if (GameState.game_type == "Europe")
		{
			save_prizes_from_sides_bonus_index = sTools.Get_Pref("switzerland_cbonus", 0);
			save_special_coins_from_sides_bonus_index = sTools.Get_Pref("spain_cbonus", 0);
		}
	}
	else
	{
		if (GameState.game_type == "China")
			save_prizes_from_sides_bonus_index = sTools.Get_Pref("fans_cbonus", 0);
		else if (GameState.game_type == "Japan")
			save_prizes_from_sides_bonus_index = sTools.Get_Pref("ships_cbonus", 0);
		else if (GameState.game_type == "Europe")
			save_prizes_from_sides_bonus_index = sTools.Get_Pref("spain_cbonus", 0);

		// The old system keeps both side-save indexes equal, so the count in Set_All_Bonus_Indexes
		// and the tier checks see them move together.
		save_special_coins_from_sides_bonus_index = save_prizes_from_sides_bonus_index;
	}
}

static private void Choose_New_Or_Old_Bonus()
{
	// Only the first call reads PlayerPrefs; later calls return at once.
	if (m_did_choose_bonus_system == true)
		return;

	m_did_choose_bonus_system = true;
		if(PlayerPrefs.HasKey("use_new_weaker_cbonuses"))
			use_new_bonus_values = true;
}

/// <summary>
/// The first setter triggers Choose_New_Or_Old_Bonus, so the bonus system is fixed before
/// Set_Chance_To_Save_Prize_And_Special_Coins_Index picks its pref keys.
/// </summary>
static public void Set_All_Bonus_Indexes()
{
	Set_Coin_Regeneration_Index();
	Set_Current_Barrier_Duration_Index();
	Set_Current_Special_Coin_Value_Index();
	Set_Current_Coin_Regeneration_Limit_Index(false);
	Set_Current_Drop_Frequency_Index();
	Set_Current_Coin_Shower_Index();
	Set_Giant_Coin_Bonus_Coins();
	Set_Current_XP_Bonus_Value();
	Set_Silver_Or_Ninja_Coin_Chance_Bonus_Value();
	Set_Chance_To_Save_Prize_And_Special_Coins_Index();

	// Counts eight indexes; e.g. with regen, walls, value, drop, shower and limit unlocked the
	// count reaches 6 and is cut to 5.
	initial_bonuses_unlocked = 0;
	if (coin_regen_bonus_index > 0)
		initial_bonuses_unlocked++;
	if (coin_walls_bonus_index > 0)
		initial_bonuses_unlocked++;
	if (special_coin_value_bonus_index > 0)
		initial_bonuses_unlocked++;
	if (drop_frequency_bonus_index > 0)
		initial_bonuses_unlocked++;
	if (save_special_coins_from_sides_bonus_index > 0)
		initial_bonuses_unlocked++;
	if (regen_limit_bonus_index > 0)
		initial_bonuses_unlocked++;
	if (coin_shower_bonus_index > 0)
		initial_bonuses_unlocked++;
	if (silver_coin_collection_bonus_index > 0)
		initial_bonuses_unlocked++;

	if (initial_bonuses_unlocked > 5)
		initial_bonuses_unlocked = 5;
}

/// <summary>
/// Looks up the two chance objects by scene name and takes their ProgressiveChance component; if an
/// object is not found, the previous reference is kept.
/// </summary>
public static void FindProgressiveChanceScripts()
{
	GameObject special_coin_chance_object = GameObject.Find("ChanceToSaveSpecialCoin");
	if (special_coin_chance_object)
		save_coins_from_side_chance_script = (ProgressiveChance)special_coin_chance_object.GetComponent("ProgressiveChance");

	GameObject prize_chance_object = GameObject.Find("ChanceToSavePrize");
	if (prize_chance_object)
		save_prizes_from_side_chance_script = (ProgressiveChance)prize_chance_object.GetComponent("ProgressiveChance");
}

/// <summary>
/// Calls Save_Values on both chance scripts; each is skipped if missing or destroyed, through
/// UnityEngine.Object's bool conversion.
/// </summary>
public static void On_Change_Game_Button()
{
	if (save_prizes_from_side_chance_script)
		save_prizes_from_side_chance_script.Save_Values();

	if (save_coins_from_side_chance_script)
		save_coins_from_side_chance_script.Save_Values();
}

/// <summary>
/// Must run before the tier's new indexes are loaded, so On_Collection_Tier_Increased can compare
/// old against new.
/// </summary>
public static void On_Collection_Tier_Will_Increase()
{
	m_previous_save_prizes_from_sides_bonus_index = save_prizes_from_sides_bonus_index;
	m_previous_save_special_coins_from_sides_bonus_index = save_special_coins_from_sides_bonus_index;
}

public static void On_Collection_Tier_Increased()
{
	int guarantee = 0;
	// Prize progress resets only in the new system, since the old one never rolls prizes; e.g.
	// moving the prize index from 1 to 2 resets with guarantee 8.
	if (save_prizes_from_sides_bonus_index > m_previous_save_prizes_from_sides_bonus_index && use_new_bonus_values == true)
	{
		guarantee = new_bonus_save_prize_from_side_guarantee[save_prizes_from_sides_bonus_index];

		if (save_prizes_from_side_chance_script)
			save_prizes_from_side_chance_script.Reset_Progress(guarantee);
	}

	// Special-coin progress resets in either system when its index grew, e.g. in the old system
	// index 2 to 3 resets with guarantee 12.
	if (save_special_coins_from_sides_bonus_index > m_previous_save_special_coins_from_sides_bonus_index)
	{
		if (use_new_bonus_values == true)
			guarantee = new_bonus_save_special_coins_from_side_guarantee[save_special_coins_from_sides_bonus_index];
		else
			guarantee = bonus_save_special_coins_from_side_guarantee[save_special_coins_from_sides_bonus_index];

		if (save_coins_from_side_chance_script)
			save_coins_from_side_chance_script.Reset_Progress(guarantee);
	}
}

/// <summary>
/// Sets every index and bonus value to one number for automated runs; the seven-entry tables accept
/// only 0 to 6, and the regen tables accept 0 to 18.
/// </summary>
public static void Automation_Override_All_Bonus_Indexes(int new_value)
{
	coin_regen_bonus_index = new_value;
	coin_regen_bonus_index_a = new_value;
	coin_regen_bonus_index_b = new_value;
	coin_regen_bonus_index_c = new_value;
	coin_walls_bonus_index = new_value;
	special_coin_value_bonus_index = new_value;
	drop_frequency_bonus_index = new_value;
	regen_limit_bonus_index = new_value;
	coin_shower_bonus_index = new_value;
	silver_coin_collection_bonus_index = new_value;
	save_prizes_from_sides_bonus_index = new_value;
	save_special_coins_from_sides_bonus_index = new_value;
	giant_coin_bonus_coins = new_value;
	bonus_xp_for_prizes_and_special_coins = new_value;
	new_giant_coin_bonus_coins = new_value;
	new_bonus_xp_for_prizes_and_special_coins = new_value;
	new_silver_coin_collection_bonus_index = new_value;
}
}
