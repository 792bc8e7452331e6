using UnityEngine;
using System.Collections;
// Attached to the GameState GameObject in Game Selection and all game machines
[System.Serializable]
public class GameState : MonoBehaviour
{
	public static InAppBilling IAB_script; // IAB is " in app billing"
	public static TimeScript time_script;
	public static GameState game_script;
	public static Sound sound_script;
	public static Spawner spawner_script;
	public static InGameUserInterfaceBehavior ingameui_script;
	public static Pan_Player pan_player_script;
	public static Progression progression_script;
	public static GameCenterScript game_center_script;
	public static WelcomeScreen welcome_screen_script;
	public static TutorialPopup tutorial_popup_script; // this is the "full-sized" tutorial popup, from which specific tutorial popups are spawned (4 of them).  Static var name is tutorial_popup_script.
	public static CollectionsManager collections_manager_script;
	public static MachineUnlockingManager machine_unlocking_manager_script;
	public static UnlockMachineCollection unlock_machine_collection_script;	
	public static ABTestFunctions ab_test_functions_script;
	public static Plow plow_script;
	public static PlayerProfile player_profile_script;
	public static int device_generation = 4;
	
	public static int Silver_Coin_Index = 4;
	public static int Giant_Coin_Index = 5;
	public static int sound_is_on = 1;
	public static int player_coins;
	public static float unpaused_game_speed = 1f;
	public static bool adsFailedToLoad = true; // this is set to false in Interstitial Script's Display_Interstitial_Ad_With_Info.  Used for play haven launch and online coin regen.  
	public static bool using_large_coins = false;
	public static bool paused = false;
	public static bool testing_in_editor = false;
	public static bool is_new_player = false;
	public static string[] game_types = new string[] {"China", "Japan", "Europe"};	// possible game types
	public static string game_type = "GameSelection";
	public static string last_game_played  = "unknown"; //used for stats in the game selection screen
	public static bool playhaven_supported = false;
	public static bool recent_interstitial = false; // this is just for the purpose of spacing out interstitials.  it's set to true for 20 seconds after returning from an interstitial.
	public static bool general_popup_open = false; // for ipad. This is set to true when a general popup is open and false when it is closed
	public static bool specific_popup_open = false; // for ipad. This is set to true when a specific popup is open and false when it is closed
	public static int size_of_bonus_coin_regen_limit = 7;
	private static float LAUNCH_INTERSTITIAL_PAUSE_TIME = 540;
	public bool m_DELETE_ALL_PREFS = false;
	public ParticleEmitter FX_COIN_SHOP_SPARKLE;

	// No coins arrows
	private int m_dot_arrow_count = 0;
	public GameObject OBJ_NO_COINS_ARROWS_PARENT;
	private int m_no_coins_arrow_count = 0;

	// in game scripts
	public static	MachineCollisionHandler m_collision_handler;

	public int m_coins_dropped_since_last_event;
	private int m_coins_dropped_THIS_cycle;
	private int m_cycles_since_last_event = 0;
	private int m_coins_dropped_since_cycle_event = 0;
	private float m_cycle_start_time;
	public float TIME_BETWEEN_EVENTS = 60; // in seconds
	public float m_metrics_timer = 0;
	public static float m_total_x_position;
	public static float m_total_z_position;
	public static float m_total_x_position_squares;
	public static float m_total_z_position_squares;
	public static int m_coins_dropped_since_last_level;

	public GameObject OBJ_FLOOR_BUTTON, OBJ_PLOW, OBJ_BACK_WALL;

	[SerializeField]
	private float MAX_DROP_Z_POS_FOR_FLOOR = 1.3f; // this is now higher, since MachineCollisionHandler.cs no longer has the += 0.4 for the floor button.  We could probably merge these 2
	[SerializeField]
	private float MIN_DROP_Z_POS_FOR_BACK_WALL = 1.8f;
	public GameObject[] COIN_DROP_LOCATION_OBJECTS;
	
	// min drop position based on object clicked
	[SerializeField]
	private float MINIMUM_SPAWN_POSITION_Z = 0.6f; //for front wall and plow
	[SerializeField]
	private float MINIMUM_SPAWN_POSITION_X = 1.19f; // for x-axis max

	// limit dropped coins to not much more than accumulated coins
	public GameObject OBJ_T_TAP_HERE;
	private float m_coin_limit_duration = 3.8f; // time it takes for a coin dot to expire.  changed from 4 on 6/20/12
	private float[] a_coin_dropped_times = new float[]{-3.8f, -3.8f, -3.8f, -3.8f, -3.8f, -3.8f}; // changed from 4 on 6/20/12
	
	private int m_droped_time_index = 0;
	private int m_dropped_coins_count;
	private int MAX_COINS_DROPPED = 6;
	public Renderer[] A_COIN_DOT_RENDERERS;

	public TextMesh TEXT_REGEN_TIMER;

	public Transform TRANS_HOLE_FILLERS;
	public float HOLE_FILLERS_ACTIVE_POSITION_Z = -0.96f;
	[SerializeField]
	private float HOLE_FILLERS_INACTIVE_POSITION_Z = 1.5f;
	private float HOLE_FILLERS_MOVE_SPEED = 0.7f;
	private float m_hole_fillers_start_time;
	private bool m_hole_fillers_rising=false, m_hole_fillers_dropping=false;
	private static bool s_regen_limit_grandfathering_checked = false;
	
	public GameObject leftWall;
	public GameObject rightWall;
	private static bool s_using_old_regen_limit = true;

	// Tutorials
	public TutorialPopup S_TUTORIAL_POPUP;

	// Machine Locking
	public static bool m_machine_is_locked = false;	
	[SerializeField]	private GameObject unlockGeneralPopupDialogue;

	public string game_type_passed_in = "GameSelection";
	
	private float shortCumulativeTime = 0f;
	private float longCumulativeTimeLuggage = 0f;
	private float longCumulativeTimeDragon = 0f;
	private float luggageZStartPos = 0f;
	private float dragonZStartPos = 0f;
	private int luggageInstanceId;
	private int dragonInstanceId;
	private bool playerDroppedCoin = false;
	[SerializeField]
	private float timeBeforeLuggageDragonGetDeleted = 600f; // 10 minutes
	[SerializeField]
	private float distanceLuggageDragonHaveToMoveBeforeGettingDeleted = 0.5f; // dist in meters
	private float cumulativeTime = 0f;

	// 0 initial position; 1 going up; 2 going down; 3 waiting still; 4 waiting for up to finish; 5 done waiting; 6 wait a second.
	private int coin_walls_status = 5;
	private bool playedBarriersSound = false;
	
	// For No coin dots
	private int m_no_dots_sfx_count = 0;

	// To prevent flashing "Tap Here" again
	private bool m_tap_here_flashing_allowed = true;
	private int m_total_taps = 0;

	public GameObject[] A_OBJ_FIREWORKS;

	/* Awake is called first, during the starting frame, of any script on a game machine.  GameState.Awake is called before GameState.Start. */	

	private bool m_dropping_all_giant_coins = false;
	private int m_last_update_time = 0;
	
	public virtual void Awake () 
	{
		if (m_DELETE_ALL_PREFS) 
		{	PlayerPrefs.DeleteAll();
			Debug.LogError("Delete All Prefs is left on!");
		}

		game_script = this;
		game_type = game_type_passed_in;
		// If the machine is locked, don't mess with last_game_played pref
		if (!m_machine_is_locked) 
		{	sTools.Set_Pref("last_game_played", game_type);	
		}
	}
	
	public virtual IEnumerator Start ()
	{		

		CollectionBonus.FindProgressiveChanceScripts();
		load_machine_collision();
		ModifyMachineIfLocked();
		game_script.Start_Game_Script();
		StartCoroutine(collections_manager_script.Start_CM());
		StartCoroutine(pan_player_script.Start_Pan_Player());
		StartCoroutine(progression_script.Start_Progression());
		ab_test_functions_script.Update_Short_Session_AB_Values();
		yield return new WaitForSeconds(0.01f);

		welcome_screen_script.Start_Welcome_Screen();
		ab_test_functions_script.Set_Camera_Zoom_Level();
		ab_test_functions_script.Update_AB_Dont_Disable_UI_Value();
		ab_test_functions_script.Update_Can_TJ_while_AdSys_Busy_Value();
		ab_test_functions_script.Setup_AB_Test_Reduce_New_Coin_Friction();
		ab_test_functions_script.Update_Dont_Get_Next_Interstiital_While_Dropping_Coins();
		ab_test_functions_script.Update_Giant_Coin_Dragon_Values();
		yield return new WaitForSeconds(0.01f);
	
		spawner_script.Start_Spawner();
		yield return new WaitForSeconds(0.01f);
	
		tutorial_popup_script.Start_Tutorial_Script();
		ab_test_functions_script.Spawn_Mass_Changers_Triggers();

		if (ABVariables.START_WITH_WALLS_UP.Value == 1)
		{
			if (testing_in_editor)
			{	Debug.LogWarning("AB Test variable: START_WITH_WALLS_UP is enabled by default");
			}
			if (Progression.current_xp == 0 && game_type == "China")
			{	Fill_Holes_Start();
			}
		}
	}

	public virtual void Start_Game_Script ()
	{	
		ingameui_script.Reset_Camera_To_Menu();
		Time.fixedDeltaTime = ABVariables.FIXED_DELTA_TIME.Value;
		m_coin_limit_duration = ABVariables.COIN_LIMIT_DURATION.Value;
		if (m_coin_limit_duration != 3.8f && testing_in_editor)
		{	Debug.LogWarning("AB Test variable: m_coin_limit_duration is not 3.8 by default");
		}

		if (!m_machine_is_locked) 
		{	Progression.extra_limit_increase = 0;
			CollectionBonus.Set_Current_Coin_Regeneration_Limit_Index(true);
			Fetch_And_Set_Save_Game_From_Player_Prefs();
		}
		else 
		{	Progression.current_level = 1;
			Progression.current_xp = 0;
			// this is necessary for unlock param
			if (game_type == "Japan") player_coins = ABVariables.STARTING_COINS_JAPAN.Value;
			else if (game_type == "Europe") player_coins = ABVariables.STARTING_COINS_EUROPE.Value;
		}
		TEXT_REGEN_TIMER.renderer.material.color = Color.black;
		TEXT_REGEN_TIMER.renderer.material.renderQueue = 10000;

		m_coin_limit_duration = m_coin_limit_duration * Time.timeScale;		// by default this isn't affected by Time Scale, so we fix that here.
		for (int i=0; i<a_coin_dropped_times.Length; i++)
		{	a_coin_dropped_times[i] = -m_coin_limit_duration;		// so that we can drop 6 at start
		}
		Progression.Set_Progression();
		if(Progression.current_level >= 2 || m_machine_is_locked || game_type == "Japan")	OBJ_T_TAP_HERE.active = false; // tweak
		else	StartCoroutine(Tap_Here_Flashing(true));
	}
	
	public virtual void load_machine_collision()
	{
		GameObject machine_collision_object = null;

		if (game_type == "China")
			machine_collision_object = (GameObject) Instantiate(Resources.Load("ChinaOriginalMachineCollision"));

		else if (game_type == "Japan")
			machine_collision_object = (GameObject) Instantiate(Resources.Load("JapanOriginalMachineCollision"));
	
		else if (game_type == "Europe")																	// if you are adding a 4th one, remember to change the GameState array
			machine_collision_object = (GameObject) Instantiate(Resources.Load("EuropeOriginalMachineCollision"));

		m_collision_handler = machine_collision_object.GetComponent(typeof(MachineCollisionHandler)) as MachineCollisionHandler;
	}

	// Returns whether an existing player keeps the old (grandfathered) coin regen limit.
	// New players are never grandfathered; for everyone else the pref is checked only once.
	public static bool should_use_grandfathered_regen_limit()
	{
		if (is_new_player)
		{	return false; // new players don't need grandfathering
		}
		else 
		{	if (!s_regen_limit_grandfathering_checked)
			{	// Only check once, as we *never* want the value to change once checked.
				s_using_old_regen_limit = (PlayerPrefs.GetInt("UseFixedRegenLimit", 0) == 0);
				s_regen_limit_grandfathering_checked = true;
			}
			return s_using_old_regen_limit;
		}	
	}

	public virtual void CheckForRemovalOfTrinketsFromField()
	{
		shortCumulativeTime += Time.deltaTime;

		if (shortCumulativeTime >= 10f) // checking every 10 seconds.
		{
			Debug.Log("10 seconds elapsed.");
			if (game_type == "China")
			{
				longCumulativeTimeLuggage += shortCumulativeTime;
				longCumulativeTimeDragon += shortCumulativeTime;
				shortCumulativeTime = 0;
				bool droppedCoin = playerDroppedCoin;
				
				GameObject luggage = GameObject.Find("Luggage(Clone)");
				GameObject dragon = GameObject.Find("Dragon_Dynamic(Clone)");

				if (luggage)
				{
					if (luggage.GetInstanceID() != luggageInstanceId)
					{	Debug.Log("luggage changed.");
						luggageInstanceId = luggage.GetInstanceID();
						luggageZStartPos = luggage.transform.position.z;
						longCumulativeTimeLuggage = 0;
					}
				}
				if (dragon)
				{
					if (dragon.GetInstanceID() != dragonInstanceId)
					{	Debug.Log("dragon changed.");
						dragonInstanceId = dragon.GetInstanceID();
						dragonZStartPos = dragon.transform.position.z;
						longCumulativeTimeDragon = 0;
					}
				}
				
				if (luggage)
				{

					if (longCumulativeTimeLuggage >= timeBeforeLuggageDragonGetDeleted) // longer than 10 minutes
			        {
						Debug.Log("long time has elapsed");
						longCumulativeTimeLuggage = 0f;
						if (!droppedCoin)
						{
							Debug.Log("Player hasn't dropped coins in long time seconds.");
							return;
						}
						else
						{
							playerDroppedCoin = false;
							float deltaZ = Mathf.Abs(luggage.transform.position.z - luggageZStartPos);
							if (deltaZ >= distanceLuggageDragonHaveToMoveBeforeGettingDeleted)
							{
								// do nothing.	
							}
							else
							{
								Debug.Log("Killing luggage.");
								collections_manager_script.Remove_Trinket_From_Play(luggage);
							}
						}
					}
				}

				if (dragon)
				{
					if (longCumulativeTimeDragon >= timeBeforeLuggageDragonGetDeleted) // longer than 10 minutes
			        {
					Debug.Log("long time has elapsed");
					longCumulativeTimeDragon = 0f;
					if (!droppedCoin)
					{
						Debug.Log("Player hasn't dropped coins in long time seconds.");
					}
					else
					{
						playerDroppedCoin = false;
						float deltaZ = Mathf.Abs(dragon.transform.position.z - dragonZStartPos);
						if (deltaZ >= distanceLuggageDragonHaveToMoveBeforeGettingDeleted)
						{
							// do nothing.	
						}
						else
						{
							Debug.Log("Killing dragon.");
							collections_manager_script.Remove_Trinket_From_Play(dragon);
						}
					}
				}
			}
		}
		}	
	}
	
	// Update_Metrics_For_Dropped_Coin and Track_Coin_Drop_Rate work together to report coins dropped per cycle.  A cycle is a fixed amount of coins you can spend at once.
	void Update_Metrics_For_Dropped_Coin()
	{
		m_coins_dropped_since_last_event++;
		
		// if a cycle has not started, or the last cycle has expired
		if ( (m_cycles_since_last_event == 0) || ( (Time.time - m_cycle_start_time) > m_coin_limit_duration ) )
		{
			if (player_coins >= MAX_COINS_DROPPED)
			{ // new cycle start logic
				// increment coins dropped before resetting it for this new cycle, and start new cycle
				m_coins_dropped_since_cycle_event += m_coins_dropped_THIS_cycle;
				m_coins_dropped_THIS_cycle = 1;
				m_cycles_since_last_event++;
				m_cycle_start_time = Time.time;
			}
		}
		else // still inside the same cycle (we have been dropping coins pretty fast)
		{
			m_coins_dropped_THIS_cycle++;
		}
	}
	
	public virtual void Track_Coin_Drop_Rate()
	{
		m_metrics_timer += Time.deltaTime;
		if (m_metrics_timer > TIME_BETWEEN_EVENTS)
		{
			MetricsJavascriptInformationConverter converter = new MetricsJavascriptInformationConverter();
			converter.add_param("Machine", Application.loadedLevelName);
			converter.track_event("CoinDropRate", "Gameplay", "Playstyle", string.Empty, m_coins_dropped_since_last_event);
			m_metrics_timer = 0;		
			m_coins_dropped_since_last_event = 0;
			
			// Coin Drop Rate Per Cycle.
			if (m_cycles_since_last_event > 0)
			{
				MetricsJavascriptInformationConverter converter2 = new MetricsJavascriptInformationConverter();
				converter2.add_param("Machine", Application.loadedLevelName);
				int cycles_this_event = m_cycles_since_last_event;
				int coins_this_event = m_coins_dropped_since_cycle_event;
				m_coins_dropped_since_cycle_event = 0;	
				
				if ( (Time.time - m_cycle_start_time) > m_coin_limit_duration ) // check for unfinished cycle - (Time.time - m_cycle_start_time) <= m_coin_limit_duration
				{	// if too much time has elapsed, include the most recent cycles as well
					coins_this_event += m_coins_dropped_THIS_cycle;
					m_cycles_since_last_event = 0;
					m_coins_dropped_THIS_cycle = 0;
					m_cycle_start_time = 0;
				}
				else
				{ // still inside a cycle, don't send the most recent cycle, but set 1 cycle forward
					cycles_this_event = cycles_this_event - 1;
					m_cycles_since_last_event = 1;				
				}

				if (coins_this_event > 0) // only send if there is useful information (at least 1 cycle with all coins used)
				{
					converter2.add_param("Cycles", cycles_this_event.ToString());
					converter2.track_event("CDR_PerActiveCycle", "Gameplay", "Playstyle", string.Empty, coins_this_event);
				}
			}
		}
	}

	public virtual void Update ()
	{
		if (m_machine_is_locked) return;
		StartCoroutine(Regenerate_Coins());
		Hole_Filling();
		Coins_Dropped_Limiting();
		Track_Coin_Drop_Rate();

		if (spawner_script)
			spawner_script.Setup_Gold_Coin_Friction();
		else
			Debug.LogError("Spawner script is not assigned. Possibly due to deselecting unity editor window.");
	}

	public virtual void ModifyMachineIfLocked()
	{
		if (!m_machine_is_locked) return;
		
		GameObject unlock_button = GameObject.Find("CoinShopButton");
		if (unlock_button) Destroy(unlock_button);
		
		unlock_button = GameObject.Find("FreeCoinsButton");
		if (unlock_button) Destroy(unlock_button);

		unlock_button = GameObject.Find("MoreGamesButton");
		if (unlock_button) Destroy(unlock_button);

	}
	
	public virtual void Fetch_And_Set_Save_Game_From_Player_Prefs ()
	{
		if (!PlayerPrefs.HasKey(game_type + "_total_coins"))
		{	int starting_coins;
			if (game_type == "China") starting_coins = ABVariables.STARTING_COINS_CHINA.Value;
			else if (game_type == "Japan") starting_coins = ABVariables.STARTING_COINS_JAPAN.Value;
			else if (game_type == "Europe") starting_coins = ABVariables.STARTING_COINS_EUROPE.Value;
			else starting_coins = 0;		

			PlayerPrefs.SetInt(game_type + "_total_coins",starting_coins);
		}
		
		player_coins = sTools.Get_Pref(game_type + "_total_coins", Get_Coin_Regen_Limit()); // default up to new coin regen limit
		MetricsJavascriptInformationConverter.set_coin_balance(player_coins);
		CollectionBonus.Set_All_Bonus_Indexes();
		Progression.current_xp = sTools.Get_Pref(game_type + "_current_xp", 0);
	}
	
	public virtual void Coin_Shower()
	{
		StartCoroutine(spawner_script.Coin_Shower());
	}
	
	public virtual IEnumerator Drop_Giant_Coin ()
	{
		yield return new WaitForSeconds(0.25f);
		StartCoroutine(spawner_script.Spawn_Giant_Coin());
	}
	
	public virtual void Fill_Holes_Start()
	{
		coin_walls_status = 0;
	}
	
	public virtual void Hole_Filling()
	{
		cumulativeTime += Time.deltaTime;
		if ( coin_walls_status == 0 ) // start wall up process
		{
			TRANS_HOLE_FILLERS.gameObject.SetActiveRecursively(true);
			m_hole_fillers_start_time = Time.time;
			cumulativeTime = 0f;
			playedBarriersSound = false;
			coin_walls_status = 1;
		}
		else if ( coin_walls_status == 1 )
		{
			if ((!playedBarriersSound)&&(cumulativeTime>=1f))
			{
				sound_script.play_character_sfx("barriers");
				playedBarriersSound = true;
			}
			float forward_speed = Time.deltaTime*HOLE_FILLERS_MOVE_SPEED;// d = speed * time
			if (game_type == "Europe") {
				if (TRANS_HOLE_FILLERS.localPosition.x > HOLE_FILLERS_ACTIVE_POSITION_Z) // Gondola goes along the x axis
				{	TRANS_HOLE_FILLERS.Translate(TRANS_HOLE_FILLERS.up * -forward_speed);
				}
			
				else // finish movement
				{
					Vector3 temp = TRANS_HOLE_FILLERS.localPosition;
					temp.x = HOLE_FILLERS_ACTIVE_POSITION_Z;
					TRANS_HOLE_FILLERS.localPosition = temp;
					coin_walls_status = 6; // 6 is transition from moving up to up, for gameobject stuff.
					cumulativeTime = 0f;
				}
			}
			else {
				if (TRANS_HOLE_FILLERS.localPosition.z > HOLE_FILLERS_ACTIVE_POSITION_Z) 
				{	TRANS_HOLE_FILLERS.Translate(TRANS_HOLE_FILLERS.up * forward_speed);	// normal operation
				}
				
				else // finish movement
				{
			 		Vector3 temp = TRANS_HOLE_FILLERS.localPosition;
					temp.z = HOLE_FILLERS_ACTIVE_POSITION_Z;
					TRANS_HOLE_FILLERS.localPosition = temp;
					coin_walls_status = 6; // 6 is transition from moving up to up, for gameobject stuff.
					cumulativeTime = 0f;
				}
			}
		}
		else if ( coin_walls_status == 2 )
		{
			float forward_speed = Time.deltaTime*HOLE_FILLERS_MOVE_SPEED*0.9f; // 90%
			if (game_type == "Europe") {
				if (TRANS_HOLE_FILLERS.localPosition.x < HOLE_FILLERS_INACTIVE_POSITION_Z) // Gondola goes along the x axis
				{	TRANS_HOLE_FILLERS.Translate(TRANS_HOLE_FILLERS.up * forward_speed);
				}
			
				else // finish movement
				{	Vector3 temp = TRANS_HOLE_FILLERS.localPosition;	
					temp.x = HOLE_FILLERS_INACTIVE_POSITION_Z;
					TRANS_HOLE_FILLERS.localPosition = temp;
				    TRANS_HOLE_FILLERS.gameObject.SetActiveRecursively(false);
					coin_walls_status = 5;
				}
			}
			else {
				if (TRANS_HOLE_FILLERS.localPosition.z < HOLE_FILLERS_INACTIVE_POSITION_Z) 
				{	TRANS_HOLE_FILLERS.Translate(TRANS_HOLE_FILLERS.up * -forward_speed);	// normal operation
				}
				
				else // finish movement
				{	Vector3 temp = TRANS_HOLE_FILLERS.localPosition;	
					temp.z = HOLE_FILLERS_INACTIVE_POSITION_Z;
					TRANS_HOLE_FILLERS.localPosition = temp;
				    TRANS_HOLE_FILLERS.gameObject.SetActiveRecursively(false);
					coin_walls_status = 5;
				}
			}
		}
		else if ( coin_walls_status == 4 )
		{
			if (UnityEngine.Time.time - m_hole_fillers_start_time >= (  CollectionBonus.Get_Current_Walls_Duration() - 2.0f  ) ) // past 2 seconds before ending
			{

					if (game_type == "Japan") 
					{
						(leftWall.GetComponent(typeof(ManekiNekoBehavior)) as ManekiNekoBehavior).StopAnimation();
						(rightWall.GetComponent(typeof(ManekiNekoBehavior)) as ManekiNekoBehavior).StopAnimation();
					}
			}
			
			if (!(UnityEngine.Time.time - m_hole_fillers_start_time < CollectionBonus.Get_Current_Walls_Duration() )) //   past full time
			{
				if (game_type == "Europe") // turn off the gondola
				{	(leftWall.GetComponent(typeof(GondolaBehavior)) as GondolaBehavior).StopAnimation();	
				}
				sound_script.play_character_sfx("barriers_down");
				cumulativeTime = 0f;
				coin_walls_status = 2;
			}
		}
		else if ( coin_walls_status == 5 ) // still
		{
		}
		else if ( coin_walls_status == 6 ) // moving up to up. 
		{	
			if (game_type == "Europe") 
				(leftWall.GetComponent(typeof(GondolaBehavior)) as GondolaBehavior).StartAnimation(); // this is here and not status set to 1 for Gondola so that it disappears later than Japan

			if (cumulativeTime>1f) // To give enough time for Europe animation
			{	if (game_type == "Japan")
				{	(leftWall.GetComponent(typeof(ManekiNekoBehavior)) as ManekiNekoBehavior).StartAnimation(); // this is here and not status 1 for Maneki because sounds are played right away
					(rightWall.GetComponent(typeof(ManekiNekoBehavior)) as ManekiNekoBehavior).StartAnimation(); // this is here and not status 1 for Maneki because sounds are played right away
				}
				coin_walls_status = 4;
			}
		}
	}

	public virtual bool Get_Are_Coin_Walls_Up()
	{
		bool are_coin_walls_up = false;
		if (coin_walls_status == 1) are_coin_walls_up = true;
		if (coin_walls_status == 4) are_coin_walls_up = true;
		if (coin_walls_status == 6) are_coin_walls_up = true;		
		return are_coin_walls_up;	
	}
	
	public virtual IEnumerator No_Coin_Dots_SFX()
	{
		if (m_no_dots_sfx_count <= 3)
		{	m_no_dots_sfx_count++;
			sound_script.play_menu_sfx("max_coins_placed");
			yield return new WaitForSeconds(2);
			m_no_dots_sfx_count--;
		}
	}
	
	public virtual IEnumerator Tap_Here_Flashing(bool on_off)
	{
		m_tap_here_flashing_allowed = on_off;

		while (m_tap_here_flashing_allowed && Progression.current_level < 2)
		{
			OBJ_T_TAP_HERE.active = true;
			yield return new WaitForSeconds(0.5f); 
			OBJ_T_TAP_HERE.active = false;
			yield return new WaitForSeconds(0.5f); 
		}
	}
	
	public virtual IEnumerator Flashing_Tap_Here_Again()
	{
		yield return new WaitForSeconds(10*unpaused_game_speed);
		
		if (m_total_taps < 3)
			StartCoroutine(Tap_Here_Flashing(true));
	}

	public virtual IEnumerator Fireworks()
	{		
		UnityScript.Lang.Array a_all_particles = new UnityScript.Lang.Array();
		for (int i=0; i<A_OBJ_FIREWORKS.Length; i++)
		{	GameObject l_particle = (GameObject) Instantiate(A_OBJ_FIREWORKS[i], A_OBJ_FIREWORKS[i].transform.position, A_OBJ_FIREWORKS[i].transform.rotation);
			a_all_particles.Push(l_particle.GetComponent(typeof(ParticleEmitter)));
		}

		for (int i=0; i<A_OBJ_FIREWORKS.Length; i++)
		{
			int random_index = UnityEngine.Random.Range(0, a_all_particles.length);
			ParticleEmitter new_particle = (ParticleEmitter) a_all_particles[random_index];
			new_particle.emit = true;
			a_all_particles.RemoveAt(random_index);
			yield return new WaitForSeconds(0.1f);
		}
	}

	public static  bool should_show_game_launch()
	{
		if (SessionManager.get_num_sessions_played() < 3) return false;
		System.TimeSpan difference = (System.DateTime.Now.Subtract(TimeUtility.get_date_from_key("logoff_time", System.DateTime.Now)));
		if (difference.TotalSeconds > LAUNCH_INTERSTITIAL_PAUSE_TIME) return true;
		else return false; 
	}

	public virtual void activate_trap_door()
	{
		if (game_type != "Europe") return;
		TrapDoor trap_door = (TrapDoor) (gameObject.GetComponent("TrapDoor"));
		if (trap_door) StartCoroutine(trap_door.activate());
		}
	
	public virtual void Drop_Coin(GameObject touched_object, Vector3 hit_position)
	{
		// check for machine locked mode
		if (m_machine_is_locked) 
		{
			if (unlockGeneralPopupDialogue) general_popup_open = true;
			unlockGeneralPopupDialogue.SetActiveRecursively(true);
			UnlockGeneralPopupDialogueBehavior unlockDialogueBehavior = (unlockGeneralPopupDialogue.GetComponent(typeof(UnlockGeneralPopupDialogueBehavior)) as UnlockGeneralPopupDialogueBehavior);
			unlockDialogueBehavior.UpdateUIElements();
		} else {		
		playerDroppedCoin = true;

		StartCoroutine(Tap_Here_Flashing(false));

		m_total_taps++;
		if (m_total_taps < 2)
			StartCoroutine(Flashing_Tap_Here_Again());
		
		if (player_coins < 1)
		{	StartCoroutine(Flash_No_Coins_Arrows());
			sound_script.play_collision_sfx("coin_side_drop");
		}
		else if ( (Time.time - a_coin_dropped_times[m_droped_time_index]) < m_coin_limit_duration)
		{	StartCoroutine(No_Coin_Dots_SFX());
		}
		else
		{	Transform T_collider = touched_object.transform;
			a_coin_dropped_times[m_droped_time_index] = Time.time;
			m_droped_time_index = (++m_droped_time_index) % a_coin_dropped_times.Length;

			// gold coin logic: the odds of a gold coin with a box grow with the number of coins on the field
			GameObject coin_prefab_to_use = null;
			bool is_gold_coin = false;
			if (m_dropping_all_giant_coins) // for the last IAP give all giant coins all the time		
			{	coin_prefab_to_use = spawner_script.SPECIAL_COIN_PREFABS[spawner_script.SPECIAL_COIN_PREFABS.Length - 1];
			}
			else
			{
				int gold_coin_dice = UnityEngine.Random.Range(0,100); 
				int total_coins = spawner_script.Get_Total_Coins();
				int gold_coin_odds = 25; // default for below 50
				if (total_coins >= 61)
				{	gold_coin_odds = 100; // % odds of a golden coin
				}
				else if ( (total_coins >= 56)&&(total_coins < 61) )
				{	gold_coin_odds = 75; // % odds of a golden coin
				} 
				else if ( (total_coins >= 50)&&(total_coins < 56) )
				{	gold_coin_odds = 55; // % odds of a golden coin
				} 
				
				gold_coin_odds = gold_coin_odds - CollectionBonus.initial_bonuses_unlocked; // more than 1 bonus cuts down odds
				
				if (gold_coin_dice < gold_coin_odds) // 
				{
					coin_prefab_to_use = spawner_script.PREFAB_GOLD_COIN_W_BOX;
					is_gold_coin = true;
				}
				else
				{
					coin_prefab_to_use = spawner_script.PREFAB_GOLD_COIN;
				}	
			}
			
			GameObject coin_to_drop = (GameObject) Instantiate(coin_prefab_to_use, hit_position, spawner_script.TRANS_COIN_SPAWN.rotation);
			if (m_dropping_all_giant_coins)
			{	spawner_script.Add_New_Special_Coin(coin_to_drop);
				spawner_script.Save_Special_Coins_In_Game();
			}
			else	spawner_script.Add_New_Gold_Coin(coin_to_drop, is_gold_coin);

			Update_Metrics_For_Dropped_Coin(); // for metrics coin drop rate
			PlayerProfile.Dropped_Coin();
			if (typeof(AdSystemCore) != null) AdSystemCore.m_dropped_a_coin_since_last_try = true; 
			m_coins_dropped_since_last_level++;		// for send_mean_information_event();
			m_total_x_position += coin_to_drop.transform.position.x;
			m_total_z_position += coin_to_drop.transform.position.z;
			m_total_x_position_squares += coin_to_drop.transform.position.x * coin_to_drop.transform.position.x;
			m_total_z_position_squares += coin_to_drop.transform.position.z * coin_to_drop.transform.position.z; 
			
			coin_to_drop.transform.Rotate(0, 0, UnityEngine.Random.Range(0,360));
			Vector3 drop_position = coin_to_drop.transform.position;
			drop_position.y = (drop_position.y + 0.5f);
			coin_to_drop.transform.position = drop_position;
			StartCoroutine(pan_player_script.Add_Coin_To_Player(-1, false));
		}
		}
	}

	
	public virtual void Coins_Dropped_Limiting()
	{
		m_dropped_coins_count = 6;
		for (int i=0; i<a_coin_dropped_times.Length; i++)
		{	if ( (Time.time - a_coin_dropped_times[i]) < m_coin_limit_duration)
			{	m_dropped_coins_count = m_dropped_coins_count - 1;	// decrease number of coins available
			}
		}
		
		for (int i=0; i<A_COIN_DOT_RENDERERS.Length; i++)
		{	if (i >= m_dropped_coins_count) A_COIN_DOT_RENDERERS[i].enabled = false;
			else A_COIN_DOT_RENDERERS[i].enabled = true;
		}
	}

	public virtual IEnumerator Manage_Dot_Arrows_Count()
	{
		m_dot_arrow_count++;
		yield return new WaitForSeconds(0.5f);
		m_dot_arrow_count--;
	}
	
	// start flashing arrows at coin tray
	public virtual IEnumerator Flash_No_Coins_Arrows()
	{
		if (FX_COIN_SHOP_SPARKLE) FX_COIN_SHOP_SPARKLE.emit = true;	
		StartCoroutine(Manage_No_Coins_Arrows_Count());
		
		if (m_no_coins_arrow_count <= 1) // is we've called it more than 1 extra time, we just need to keep the arrows on
		{	
			while (m_no_coins_arrow_count > 0)
			{	OBJ_NO_COINS_ARROWS_PARENT.SetActiveRecursively(!OBJ_NO_COINS_ARROWS_PARENT.active);
				yield return new WaitForSeconds(0.25f);
			}
			OBJ_NO_COINS_ARROWS_PARENT.SetActiveRecursively(false);
		}
	}
	
	public virtual IEnumerator Manage_No_Coins_Arrows_Count()
	{
		m_no_coins_arrow_count++;
		yield return new WaitForSeconds(0.5f);
		m_no_coins_arrow_count--;
	}
	
	public virtual IEnumerator Play_Coin_Regen_Sound()
	{
		yield return new WaitForSeconds(0.65f);
		sound_script.play_character_sfx("coin_regenerating");
	}
	
	// Timing specific coin regeneration
	public virtual IEnumerator Regenerate_Coins ()
	{
		int seconds_since_startup = (int)Time.realtimeSinceStartup;
		int coin_regen_seconds = CollectionBonus.Get_Online_Coin_Regen_Rate(); 
		int seconds_until_next_regen = coin_regen_seconds - (seconds_since_startup % coin_regen_seconds);
		string string_seperator = ((seconds_until_next_regen < 10)&&(seconds_until_next_regen >= 0)) ? ":0" : ":"; // so that 3 shows as :03 and not :3
		if (player_coins < Get_Coin_Regen_Limit())
			TEXT_REGEN_TIMER.text = (string_seperator + seconds_until_next_regen.ToString());
		else
			TEXT_REGEN_TIMER.text = string.Empty;

		if ( ((seconds_since_startup + 2) % coin_regen_seconds == 0) && (seconds_since_startup != m_last_update_time) ) // Update at some time after robot speaks
		{	
			m_last_update_time = seconds_since_startup;
			yield return new WaitForSeconds(0.8f);
			if (player_coins < Get_Coin_Regen_Limit()) StartCoroutine(Play_Coin_Regen_Sound());
		}
		
		if ( (seconds_since_startup % coin_regen_seconds == 0) && (seconds_since_startup != m_last_update_time) )
		{	
			m_last_update_time = seconds_since_startup;
			if (player_coins < Get_Coin_Regen_Limit()) StartCoroutine(pan_player_script.Add_Coin_To_Player(1, true)); 
			
			if (welcome_screen_script.regen_coins_added) // This must be set to true when the WelcomeScreen did its thing
			{	
				time_script.Set_Logoff_Date_And_Time(); // this will save the time elapsed for the next time the player comes back
			}
			else
			{	Debug.LogWarning("Warning: tried to save Logoff Time before award regened coins in GameState");
			}
			
		}
	}

	public virtual void Scale_Regen_Timer(float new_scale)
	{
		Vector3 timer_scale = TEXT_REGEN_TIMER.transform.localScale;
		timer_scale.x = new_scale;
		timer_scale.y = new_scale;
		TEXT_REGEN_TIMER.transform.localScale = timer_scale;
	}

	public static int Get_Coin_Regen_Limit()
	{
		// XP in prefs is only loaded here when in the game selection screen
		if (Application.loadedLevelName.Contains("GameSelection"))
		{	int current_xp = sTools.Get_Pref(game_type + "_current_xp", 0);
			Progression.Loading_Determine_Level_And_Level_Reqs(current_xp); // quick and dirty loading XP to check Level in game selections
		}
		
		int num_level = Progression.current_level;
		
		int bonus_coins_regen_from_level;
		if (should_use_grandfathered_regen_limit())
		{	bonus_coins_regen_from_level = ((num_level - 1) / 6);
			if (num_level - 1 > 5) bonus_coins_regen_from_level++;
		}
		else
		{	bonus_coins_regen_from_level = Mathf.FloorToInt((num_level - 1) / 6);
		}
		return CollectionBonus.Get_Current_Bonus_Regen_Limit() + bonus_coins_regen_from_level;
	}
	
	public static bool is_regen_unlimited()
	{

		if (GameState.Get_Coin_Regen_Limit() >= 9999) return true;
		return false;
	}
	
	// for when the player loads a game after not playing for a little while.
	public static int CalculateCoinsGainedFromRegenRate()
	{	
		float minutes_since_logoff = (float)time_script.Get_Minutes_Passed();
		int regen_limit  = Get_Coin_Regen_Limit();
		int num_coins_gained = (int)(minutes_since_logoff / CollectionBonus.Get_Offline_Coin_Regen_Rate());
		int old_coins = sTools.Get_Pref(GameState.game_type + "_total_coins", GameState.Get_Coin_Regen_Limit());
		if (num_coins_gained < 0) num_coins_gained = 0;

		return (num_coins_gained > 0) && (old_coins < regen_limit) ? ((old_coins + num_coins_gained <= regen_limit) ? num_coins_gained : regen_limit - old_coins) : 0;
	}

	// handle the game scene scripts manual input
	public virtual void Game_Script_Tapping ()
	{	
		if (InputTools.Get_Touch_Count() > 0)
		{
			Touch touch = new Touch();
			if ( ! testing_in_editor) touch = Input.GetTouch(0);                
			if (InputTools.Phase_is_Began(touch))
			{
				if (InputTools.Raycast_Hit_Something(touch))
					Button_Down(InputTools.hit_object);
			}
		}

		for (int i=1; i < Input.touches.Length; i++) // additional touches drop coins directly
		{	if ( InputTools.Phase_is_Began(Input.touches[i]) )
			{	Ray ray = Camera.main.ScreenPointToRay( (Vector3) InputTools.Get_Position(Input.touches[i]) );
	            RaycastHit hit = new RaycastHit();
	            if ( Physics.Raycast(ray, out hit, 100) )
	            	CheckBoundariesAndDropCoin(hit.collider.gameObject, hit.point);
			}
		}
	}
	
	public virtual void LateUpdate()
	{
		InputTools.raycast_hit_something = false;
	}

	// Figure out where the player touched, and whether or not it's ok to drop the coin there (some locations don't work).
	private void CheckBoundariesAndDropCoin(GameObject touched_object, Vector3 point_hit)
	{	
		// No drops above Plow
		if ( (point_hit.x >= -MINIMUM_SPAWN_POSITION_X) && (point_hit.x <= MINIMUM_SPAWN_POSITION_X) )
		{
			// Vector2.y is the maximum value.  new for Mass Chaos
			float coin_size_reductionZ = 0 ; // this is the coin size divided by 2 (because it just gets clamped, so the full coin can be half off the boundary
			if(using_large_coins)
			{	coin_size_reductionZ = 0.1f; // lost on drops off the front wall
			}
			Vector2 lower_and_upper_drop_limit = new Vector2((0.55f + coin_size_reductionZ), 1.6f); // lower limit raised for bigger coins so they don't clip through the wall
			if(!OBJ_FLOOR_BUTTON) {
				OBJ_FLOOR_BUTTON = GameObject.Find("floor_Button");
			}
			if(!OBJ_FLOOR_BUTTON) { // for Europe
				OBJ_FLOOR_BUTTON = GameObject.Find("floor_button");
			}
			if(!OBJ_FLOOR_BUTTON) Debug.LogError("OBJ_FLOOR_BUTTON not found");
			
			if (touched_object == OBJ_FLOOR_BUTTON)
			{	point_hit.z = point_hit.z + 0.4f;			
				lower_and_upper_drop_limit.y = (MAX_DROP_Z_POS_FOR_FLOOR - coin_size_reductionZ); // MAX_DROP_Z_POS_FOR_FLOOR has a default of 1.3f
			}

			else if (touched_object == OBJ_BACK_WALL)
			{	lower_and_upper_drop_limit.x = MIN_DROP_Z_POS_FOR_BACK_WALL; // MIN_DROP_Z_POS_FOR_BACK_WALL has a default of 1.8f
				lower_and_upper_drop_limit.y = 1.5f;
			}
			
			else if (game_type == "Japan")
				lower_and_upper_drop_limit.y = 2.5f; // for the steep drop spawn point cutoff. arbitrarily long to allow dropping on plow for lower machines
			
			else if (game_type == "Europe")
				lower_and_upper_drop_limit.y = 1.25f; // for the steep drop spawn point cutoff. arbitrarily long to allow dropping on plow
							
			point_hit.z = Mathf.Clamp(point_hit.z, lower_and_upper_drop_limit.x, lower_and_upper_drop_limit.y);
				
			Drop_Coin(touched_object, point_hit);
			S_TUTORIAL_POPUP.Check_Tutorial(-1, m_dropped_coins_count);
		}
	}

	public virtual void Button_Down (GameObject touched_object)
	{
		if (paused) return; // This only effects mouse wheel in main menu
		
		foreach (GameObject  coin_drop_object in m_collision_handler.m_coin_drop_objects)
		{
			if (touched_object == coin_drop_object)
			{ 
				CheckBoundariesAndDropCoin(touched_object, InputTools.hit.point);
				break; // breaks out of the foreach, not the if
			}
		}
	}
	
	public virtual IEnumerator InterstitialShown() // using this to prevent too many interstitials in a row
	{
		if (!recent_interstitial)
		{	recent_interstitial = true; // mark as a recent hike
			yield return new WaitForSeconds(20); // wait until its no longer so recent
			recent_interstitial = false; // mark as time expired
		}	
	}

	public static UnityScript.Lang.Array send_mean_information_event()
	{
		UnityScript.Lang.Array for_conversion = new UnityScript.Lang.Array();
		float x_avg = m_total_x_position / (float)m_coins_dropped_since_last_level;
		float z_avg = m_total_z_position / (float)m_coins_dropped_since_last_level;
		float x_stdev = Mathf.Sqrt( (m_total_x_position_squares / (float)m_coins_dropped_since_last_level) - (x_avg * x_avg) );
		float z_stdev = Mathf.Sqrt( (m_total_z_position_squares / (float)m_coins_dropped_since_last_level) - (z_avg * z_avg) );
		
		MetricsJavascriptInformationConverter converter = new MetricsJavascriptInformationConverter();
		converter.add_param("Machine", Application.loadedLevelName);
		converter.add_param("x_avg", (x_avg*1000).ToString());
		converter.add_param("x_std", (x_stdev*1000).ToString());
		converter.add_param("z_avg", (z_avg*1000).ToString());
 		converter.add_param("z_std", (z_stdev*1000).ToString());
		converter.track_event("Gameplay", "CoinPosition", string.Empty, string.Empty);

		m_coins_dropped_since_last_level = 0;
		
		// reset positions
		m_total_x_position = 0;
		m_total_x_position_squares = 0;
		m_total_z_position = 0;
		m_total_z_position_squares = 0;
		
		for_conversion.Add(x_avg);
		for_conversion.Add(z_avg);
		for_conversion.Add(x_stdev);
		for_conversion.Add(z_stdev);
		return for_conversion;
	}
  
	
	public virtual void Automation_Set_Coin_Drop_Cooldown_Percentage(float new_cooldown_percentage)
	{
		 m_coin_limit_duration = m_coin_limit_duration * new_cooldown_percentage;
	}
	
	public virtual void Automation_Drop_Coin(Vector3 drop_point)
	{
		if(!OBJ_FLOOR_BUTTON) {
			OBJ_FLOOR_BUTTON = GameObject.Find("floor_Button");
		}
		if(!OBJ_FLOOR_BUTTON) { // for Europe
			OBJ_FLOOR_BUTTON = GameObject.Find("floor_button");
		}
		if(!OBJ_FLOOR_BUTTON) Debug.LogError("OBJ_FLOOR_BUTTON not found");
		Drop_Coin(OBJ_FLOOR_BUTTON, drop_point);
	}
}
