/*
 * Reads AB test variables and turns them into static flags and tuning values that other game code
 * reads, or applies them directly to the scene and camera. Awake registers the instance in
 * GameState so that other code can call these methods. Each Setup or Update method copies one
 * group of ABVariables values into static fields here or into AdSystem and AdSystemCore. Several
 * flags share one pattern: an override of 1 keeps the default, 2 turns the feature on, and any
 * other value falls back to a stored PlayerPrefs value. In the editor, a warning or error is
 * logged when a variable is not 0.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ABTestFunctions : MonoBehaviour
{
	/// <summary>
	/// Prefab instantiated by Spawn_Mass_Changers_Triggers, assigned in the inspector.
	/// </summary>
	[SerializeField] GameObject PREFAB_MASS_CHANGERS;
	/// <summary>
	/// These flags start false and are only ever set to true by this class, so once set they stay
	/// true for the rest of the run.
	/// </summary>
	[NonSerialized] public static bool temporarily_reduce_friction_of_new_coins = false;
	[NonSerialized] public static bool dont_disable_UI_while_interstitial_is_active = false;
	[NonSerialized] public static bool m_dragon_is_easy_to_collect = false;

	/// <summary>
	/// Defaults used until Update_Short_Session_AB_Values overwrites them; each early and later
	/// time is paired with its bonus coin amount.
	/// </summary>
	[NonSerialized] public static float m_short_session_early_time = 120f;
	[NonSerialized] public static float m_short_session_later_time = 150f;
	[NonSerialized] public static float m_short_session_early_bonus_coins = 15f;
	[NonSerialized] public static float m_short_session_later_bonus_coins = 5f;
	/// <summary>
	/// Default used until Update_Giant_Coin_Dragon_Values replaces it.
	/// </summary>
	[NonSerialized] public static int m_giant_coin_dragon_frequency = 5;

	public virtual void Awake()
	{
		if (GameState.testing_in_editor && ABVariables.USE_MASS_CHANGER_TRIGGERS.Value != 0) Debug.LogWarning("AB Test variable: use_mass_changers_cubes is enabled by default");
		
		// Registers this instance so other code can reach these methods through GameState.
		GameState.ab_test_functions_script = this;
	}
	
	/// <summary>
	/// Spawns the prefab object containing the mass changers before the pit spawns.
	/// </summary>
	public virtual void Spawn_Mass_Changers_Triggers()
	{
		// A missing prefab logs an error and also skips disabling the pit sides.
		if (!PREFAB_MASS_CHANGERS) Debug.LogError("PREFAB_MASS_CHANGERS not assigned");
		else if (ABVariables.USE_MASS_CHANGER_TRIGGERS.Value == 1)
		{
			// Only an AB value of exactly 1 spawns the triggers; 0 and other values leave the pit
			// unchanged.
			Instantiate(PREFAB_MASS_CHANGERS);

			//Disable conflicting pit sides
			GameObject LEFT_SIDE = GameObject.Find("MBP_Pit_Side_L");
			GameObject RIGHT_SIDE = GameObject.Find("MBP_Pit_Side_R");
			// GameObject.Find only returns active objects, so each side is disabled only if it was
			// found; a later call finds nothing and does nothing.
			if (LEFT_SIDE) LEFT_SIDE.SetActive(false);
			if (RIGHT_SIDE) RIGHT_SIDE.SetActive(false);
		}
	}
	
	/// <summary>
	/// Set Camera Zoom based on screen's aspect ration and any set AB Testing variables.
	/// </summary>
	public virtual void Set_Camera_Zoom_Level()
	{
		{
			float width = Screen.width;
			float height = Screen.height;
			float Ratio = 0;
			// A zero height leaves Ratio at 0, so no zoom branch runs. For example, a 1080x1920
			// screen gives 1080/1920 = 0.5625.
			if (height != 0) Ratio = width / height;

			if (Ratio == 0.5625f) //0.5625f is 9x16
			{
				const int ZOOMED_IN = 1;
				const int ZOOMED_OUT = 2;
				const float ZOOMED_IN_HEIGHT = 2.7329f;
				const float ZOOMED_IN_X_TOP = -3.2833f;
			
				// 1 keeps the current camera position, 2 forces zoom out, and any other value
				// falls through to random assignment for new players or to the stored assignment.
				int OverrideZoom = ABVariables.OVERRIDE_9X16_ZOOM.Value;
				if (GameState.testing_in_editor && OverrideZoom != 0) Debug.LogWarning("AB Test variable: OVERRIDE_9X16_ZOOM is not 0 by default");
				
				
				if (OverrideZoom == ZOOMED_IN) //Normal Zoom, Default
				{
					//Don't do anything
				}
				else if (OverrideZoom == ZOOMED_OUT) //Zoom Out
				{
					// Zooming out sets the camera to a fixed y and z while keeping its x.
					float newYPos = ZOOMED_IN_HEIGHT;	
					Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, newYPos, Camera.main.transform.position.z);

					float newZXPos = ZOOMED_IN_X_TOP;	
					Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, newZXPos);
				}
				else if (GameState.is_new_player && !PlayerPrefs.HasKey("ab_test_9x16_camera_zoom"))
				{
					// Range(0, 2) on ints returns 0 or 1, so each arm is chosen half the time.
					if (UnityEngine.Random.Range(0, 2) == 1) //50% Chance
					{
						// Storing the arm makes later sessions take the PlayerPrefs branch below,
						// so the player keeps the same zoom; each arm sends its own metrics event.
						PlayerPrefs.SetInt("ab_test_9x16_camera_zoom", ZOOMED_IN);
						Metrics.track_event(new MetricEventData( "NormalZoomedIn", "ABTest", "Camera9x16Zoom"));
					}
					else
					{
						PlayerPrefs.SetInt("ab_test_9x16_camera_zoom", ZOOMED_OUT);
						Metrics.track_event(new MetricEventData("ZoomedOut", "ABTest", "Camera9x16Zoom"));
						
						//ZOOM OUT
						float newYPos = ZOOMED_IN_HEIGHT;	
						Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, newYPos, Camera.main.transform.position.z);

						float newZXPos = ZOOMED_IN_X_TOP;
						Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, newZXPos);
					}
				}
				else if (PlayerPrefs.GetInt("ab_test_9x16_camera_zoom", 0) == ZOOMED_OUT)
				{
					// Returning players stored as zoomed out get the same camera move; zoomed in
					// or unassigned players keep the default.
					float newYPos = ZOOMED_IN_HEIGHT;	
					Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, newYPos, Camera.main.transform.position.z);

					float newZXPos = ZOOMED_IN_X_TOP;	
					Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, newZXPos);
				}
			}

		}
	}
	
	/// <summary>
	/// Reduce new coin friction for this session only
	/// </summary>
	public virtual void Setup_AB_Test_Reduce_New_Coin_Friction()
	{		
		if (GameState.testing_in_editor && ABVariables.REDUCE_NEW_COIN_FRICTION.Value != 0) Debug.LogError("REDUCE_NEW_COIN_FRICTION is not 0 by default");
        // Only a value of exactly 1 turns the flag on; nothing here turns it off.
        if (ABVariables.REDUCE_NEW_COIN_FRICTION.Value == 1) temporarily_reduce_friction_of_new_coins = true;
	}
	
	/// <summary>
	/// Update ab_test value for m_dont_disable_ui_while_interstitial_is_active
	/// </summary>
	public virtual void Update_AB_Dont_Disable_UI_Value()
	{
		const int NORMAL = 1;
		const int ON = 2;
        
		int OverrideValue = ABVariables.OVERRIDE_Dont_Disable_UI.Value;
        if (GameState.testing_in_editor && OverrideValue != 0) Debug.LogWarning("AB Test variable: OVERRIDE_Dont_Disable_UI is not 0 by default");
		
		// 1 leaves the flag false, 2 sets it, and other values use the stored AB_DontDisableUI
		// value.
		if (OverrideValue == NORMAL)
		{
			//Don't do anything
		}
		else if (OverrideValue == ON) dont_disable_UI_while_interstitial_is_active = true;
        else if (PlayerPrefs.GetInt("AB_DontDisableUI", 0) == ON) dont_disable_UI_while_interstitial_is_active = true;
	}
	
	
	public virtual void Update_Can_TJ_while_AdSys_Busy_Value()
    {
#pragma warning disable 0162
        if (typeof(AdSystem) == null) return;
#pragma warning restore 0162
	
		const int NORMAL = 1;
		const int ON = 2;
        
		int OverrideValue = ABVariables.OVERRIDE_Can_TJ_While_Busy.Value;
        if (GameState.testing_in_editor && OverrideValue != 0) Debug.LogWarning("AB Test variable: OVERRIDE_Can_TJ_While_Busy is not 0 by default");
		
		// Same pattern as the UI override, but it sets the flag on AdSystem and reads
		// AB_CanTJWhileBusy.
		if (OverrideValue == NORMAL)
		{
			//Don't do anything
		}
		else if (OverrideValue == ON) AdSystem.can_press_tapjoy_while_ad_sys_is_busy = true;
        else if (PlayerPrefs.GetInt("AB_CanTJWhileBusy", 0) == ON) AdSystem.can_press_tapjoy_while_ad_sys_is_busy = true;
    }
	
	public virtual void Update_Dont_Get_Next_Interstiital_While_Dropping_Coins()
    {
#pragma warning disable 0162
        if (typeof(AdSystemCore) == null) return;
#pragma warning restore 0162
	
		const int NORMAL = 1;
		const int ON = 2;
        
		int OverrideValue = ABVariables.DONT_NEXT_INT_WHILE_DROPPING.Value;
        if (GameState.testing_in_editor && OverrideValue != 0) Debug.LogWarning("AB Test variable: DONT_NEXT_INT_WHILE_DROPPING is not 0 by default");
		// 0 and 1 both leave the flag unchanged, and there is no PlayerPrefs fallback here.
		if (OverrideValue == 0 || OverrideValue == NORMAL) return;
		else if (OverrideValue == ON) AdSystemCore.m_dont_get_next_interstitial_while_dropping_coins = true;
    }
	
	public virtual void Update_Short_Session_AB_Values()
	{
		// All four values are overwritten unconditionally, whatever ABVariables returns.
		m_short_session_early_time = ABVariables.SHORT_SESSION_EARLY_TIME.Value;
		m_short_session_later_time = ABVariables.SHORT_SESSION_LATER_TIME.Value;
		m_short_session_early_bonus_coins = ABVariables.SHORT_SESSION_EARLY_COINS.Value;
		m_short_session_later_bonus_coins = ABVariables.SHORT_SESSION_LATER_COINS.Value;
	}
	
	public virtual void Update_Giant_Coin_Dragon_Values()
	{
		// The frequency is always replaced, while easy-collect is only ever switched on.
		m_giant_coin_dragon_frequency = ABVariables.GIANT_COIN_DRAGON_FREQUENCY.Value;
		
		if (ABVariables.GC_DRAGON_EASY_TO_COLLECT.Value == 1) m_dragon_is_easy_to_collect = true;
	}
}
