/*
 * Runs the collections screen and the trinkets that fall into the play area. Trinkets are created
 * by Spawn_Specific_Trinket, either directly or through Spawn_Random_Trinket's per-game-type odds.
 * They are tracked in two parallel Arrays, one of GameObjects and one of (collection, member)
 * Vector2 pairs, which must be pushed and removed at the same position. Trinket_Recieved turns a
 * received trinket into a PlayerPrefs count through Add_To_Collection, while Save_Trinkets_In_Game
 * and Load_Trinkets_In_Game persist the in-play trinkets, and saving is blocked until a load has
 * finished. While the component is enabled, Update drives drag and momentum scrolling of the menu
 * and turns short taps into Button_Up calls; Start_CM and Exit_Collections_Screen disable it, and
 * Unlocking_Display enables it.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class CollectionsManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by collection number, matching the *_INDEX constants below. Each entry supplies the
	/// trinket prefabs, count labels, lock icon and tier logic for one collection, and the
	/// PlayerPrefs count keys use the same index.
	/// </summary>
	public Collection[] COLLECTIONS_ARRAY;
	public Renderer RENDERER_COLLECTIONS_TOP;
	public Transform TRANS_SELECTION_BOX;
	public Transform TRANS_SELECTED_LOCK_BOX;
	public Texture[] TEXTURE_LOCK_AND_TIERS;
	public GameObject PREFAB_FX_NEW_TRINKET_SPARKLE;
	public ParticleEmitter EMITTER_SPARKLE;
	/// <summary>
	/// Sum of the absolute vertical finger movement since the touch began. When the touch ends it
	/// is compared with m_max_delta_y_for_button_press to tell a tap from a drag.
	/// </summary>
	float m_delta_y_position_total_this_touch;
	/// <summary>
	/// Threshold in screen pixels, the same units as touch positions. It decides both whether a
	/// two-frame movement starts a drag and whether a finished touch still counts as a tap.
	/// </summary>
	float m_max_delta_y_for_button_press = 13f;
	/// <summary>
	/// Set once a drag passes the threshold and kept true until the touch ends, so a drag keeps
	/// scrolling even when the finger slows below the threshold.
	/// </summary>
	bool m_scrolling;
	public GameObject[] OBJ_DRAGON_LOCK_ICONS;
	public GameObject[] OBJ_OTHER_LOCK_ICONS;
	public GameObject OBJ_T_SELLING_WILL_LOCK;
	public GameObject OBJ_INFO_AREA;
	public GameObject OBJ_SELECTED_BACKGROUND;
	public GameObject OBJ_B_SELL;
	public GameObject OBJ_B_SELL_TEXT;
	public Transform TRANS_SELECTED_SPAWN_POINT;
	public GameObject OBJ_LINE_1_COLLECTION_BONUS;
	public TextMesh TEXT_LINE_2_BONUS_MESSAGE;
	public TextMesh TEXT_LINE_3_TRADE_MESSAGE;
	public ParticleEmitter EMITTER_PRIZES_FX;
	public GameObject OBJ_REWARD_UNLOCKED;
	public TextMesh TEXT_UNLOCKED;
	public GameObject OBJ_UNLOCKED_TEXT_BACKGROUND;	
	/// <summary>
	/// Trinket GameObjects currently in play. Index i here names the same trinket as index i in
	/// a_indices_trinkets_in_play_area, and every Push and RemoveAt in this class touches both
	/// arrays together.
	/// </summary>
	public Array a_obj_trinkets_in_play_area = new Array();
	public Transform TRANS_TRINKET_SPAWN;
	
	// private	
	GameObject m_clicked_display_object;
	Transform TRANS_COLLECTIONS_MENU;
	/// <summary>
	/// Drag speed at release, converted to menu units per second. Scrolling decays it each frame.
	/// </summary>
	float m_scrolling_momentum;
	/// <summary>
	/// Members per collection. The count labels, the random member picks and the flat index loops
	/// in the Set_Collectable_Counts_Display methods all rely on this size.
	/// </summary>
	int COLLECTION_SIZE = 4;	
	/// <summary>
	/// Limits for the menu's local y. Dragging may pass them by up to 0.6 units, and Scrolling then
	/// springs the menu back.
	/// </summary>
	[SerializeField] float COLLECTION_SCROLL_BOUNDRY_MIN_Y = 0.76f;
	[SerializeField] public float COLLECTION_SCROLL_BOUNDRY_MAX_Y = 3.9f;
	/// <summary>
	/// Units per second at which Scrolling pulls an overscrolled menu back to the nearest limit.
	/// </summary>
	float RETURN_SPEED = 2.5f;
	/// <summary>
	/// Number of Trinket_Recieved calls still inside their save-and-fireworks window.
	/// EMITTER_PRIZES_FX is stopped only when this falls to zero, so overlapping receipts keep it
	/// running.
	/// </summary>
	int m_prizes_recieved_queue;
	GameObject m_object_being_displayed;
	Collection m_collection_script_of_object_being_displayed;
	/// <summary>
	/// Touch positions of the last three frames. Drag deltas are taken as this frame minus the
	/// frame before last, so each delta covers two frames of movement.
	/// </summary>
	Vector2 position_frame_before_last = new Vector2(0,0);
	Vector2 position_last_frame = new Vector2(0,0);
	Vector2 position_this_frame = new Vector2(0,0);
	/// <summary>
	/// True while Unlocking_Display runs its popup and sparkle sequence; Update ignores all input
	/// during that time.
	/// </summary>
	bool m_unlocking_display;
	int m_index_getting_unlocked;
	/// <summary>
	/// (collection, member) pairs of the trinkets in play, stored as Vector2 in the untyped Array
	/// and read back with a (Vector2) cast.
	/// </summary>
	public Array a_indices_trinkets_in_play_area = new Array();
	// LOADING TRINKETS
	float LOAD_MIN_X = -1.1f;
	/// <summary>
	/// Together with LOAD_MIN_X, these six limits form the world-space box that a restored trinket
	/// must lie in. Destroy_If_Out_Of_Bounds removes any loaded trinket outside it.
	/// </summary>
	float LOAD_MAX_X = 1.1f;
	float LOAD_MIN_Y = -0.5f;
	float LOAD_MAX_Y = 1.5f;
	float LOAD_MIN_Z = -2.4f;
	float LOAD_MAX_Z = 1.6f;
	
	// CHINA
	int RABBITS_INDEX = 0;
	/// <summary>
	/// The China, Japan and Europe groups reuse the same numbers for different collections, so each
	/// group only applies when GameState.game_type matches it.
	/// </summary>
	public int JAPANESE_INDEX = 1;
	int LANTERNS_INDEX = 2;
	int FIREWORKS_INDEX = 3;
	int FANS_INDEX = 4;
	int DRAGONS_INDEX = 5;
	int ZODIAC_A_LIST_INDEX = 6;
	int ZODIAC_B_LIST_INDEX = 7;
	int ZODIAC_C_LIST_INDEX = 8;
	int LUGGAGE_INDEX = 9;
	/// <summary>
	/// Load_Trinkets_In_Game hides staticDragon when a saved China trinket has this collection
	/// index.
	/// </summary>
	public int DYNAMIC_DRAGON_INDEX = 10;
	
	// JAPAN
	int BONSAI_TREE_INDEX = 0;
	int MONSTER_INDEX = 1;
	int DRESS_INDEX = 2;
	int SUMO_INDEX = 3;
	int NINJA_INDEX = 4;
	int SUSHI_INDEX = 5;
	int ARMOR_INDEX = 6;
	int PAGODA_INDEX = 7;
	/// <summary>
	/// Japan's collection that grants the Europe ticket in Unlocking_Display. Spawn_Random_Trinket
	/// holds it back below level 10.
	/// </summary>
	public int SHIPS_INDEX = 8;	
	int ORIGAMI_INDEX = 9;
	int BACKPACK_INDEX = 10;
	
	// EUROPE
	int ITALY_INDEX = 0;
	int SPAIN_INDEX = 1;
	int SCOTLAND_INDEX = 2;
	int ENGLAND_INDEX = 3;
	int SWITZERLAND_INDEX = 4;
	int GERMANY_INDEX = 5;
	int IRELAND_INDEX = 6;
	int FRANCE_INDEX = 7;
	int NETHERLANDS_INDEX = 8;
	
	//AD VARS	
	[System.NonSerialized] public bool m_loaded_saved_trinkets;
	float[] ADS_SELECTED_BACKGROUND_POS_Y_CHINA = new float[] { 0.1f , -0.12661216f };
	float[] ADS_SELECTED_BACKGROUND_POS_Y_JAPAN = new float[] { 0.10f, -0.03661216f };
	float[] ADS_SELECTED_BACKGROUND_POS_Y_EUROPE = new float[] { 0.1f , -0.03661216f };
	
	public Transform ADS_SELECTED_BACKGROUND_TRANS;
	public Transform NO_ADS_SELECTED_BACKGROUND_TRANS;
	
	/// <summary>
	/// Scene object toggled by the loading code. It is hidden while a saved dynamic dragon trinket
	/// is restored and shown again if that trinket is removed for being out of bounds.
	/// </summary>
	[SerializeField]
	private GameObject staticDragon;
	
	/// <summary>
	/// Publishes this instance through GameState.collections_manager_script, which
	/// Spawn_Specific_Trinket and Trinket_Recieved also use to reach it. TRANS_COLLECTIONS_MENU is
	/// this component's own transform, the object that scrolls.
	/// </summary>
	public virtual void Awake () 
	{
		TRANS_COLLECTIONS_MENU = this.transform;
		GameState.collections_manager_script = this;
	}
	
	/// <summary>
	/// Sets up the screen once: the count labels and lock icons, the draw order and the starting
	/// scroll position. After 0.1 s it turns the component off, so Update stops reading input until
	/// Unlocking_Display turns it back on.
	/// </summary>
	public virtual IEnumerator Start_CM ()
	{
		Set_Collectable_Counts_Display_Start ();		
		
		// Higher render queues draw later. The resulting order is: lock box (3000), then
		// backgrounds and lock icons (5000), message lines (6000), sell button (7000), the unlock
		// popup parts (7997 to 7999), and finally the top panel and sell text (8000).
		RENDERER_COLLECTIONS_TOP.material.renderQueue = 8000;
		
		OBJ_REWARD_UNLOCKED.renderer.material.renderQueue = 7997;
		OBJ_UNLOCKED_TEXT_BACKGROUND.renderer.material.renderQueue = 7998;
		TEXT_UNLOCKED.renderer.material.renderQueue = 7999;
		
		OBJ_SELECTED_BACKGROUND.renderer.material.renderQueue = 5000;
		OBJ_LINE_1_COLLECTION_BONUS.renderer.material.renderQueue = 6000;
		TEXT_LINE_2_BONUS_MESSAGE.renderer.material.renderQueue = 6000;
		TEXT_LINE_3_TRADE_MESSAGE.renderer.material.renderQueue = 6000;
		OBJ_B_SELL.renderer.material.renderQueue = 7000;
		OBJ_B_SELL_TEXT.renderer.material.renderQueue = 8000;
		OBJ_T_SELLING_WILL_LOCK.renderer.material.renderQueue = 6000;
		TRANS_SELECTED_LOCK_BOX.renderer.material.renderQueue = 3000;		
		
		for (int lockCount = 0; lockCount < OBJ_OTHER_LOCK_ICONS.Length; lockCount++)
			OBJ_OTHER_LOCK_ICONS[lockCount].renderer.material.renderQueue = 5000;
		
		// Starts the menu at its lower scroll limit, a position Scrolling treats as in range.
		Vector3 scroll_start_pos = TRANS_COLLECTIONS_MENU.localPosition;
		scroll_start_pos.y = COLLECTION_SCROLL_BOUNDRY_MIN_Y;
		TRANS_COLLECTIONS_MENU.localPosition = scroll_start_pos;
		
		// SendMessage calls the method on every component of this GameObject that defines it;
		// Trinket_Recieved calls the same method on UnlockMachineCollection directly.
		if ( GameState.game_type == "China" || GameState.game_type == "Japan" ) SendMessage ( "Update_Unlocking_Display_Values" );

		yield return new WaitForSeconds(0.1f);	
		enabled = false;		
	}
		
	/// <summary>
	/// While Unlocking_Display runs, the menu is neither scrolled nor clickable.
	/// </summary>
	public virtual void Update () 
	{		
		if (m_unlocking_display == true)
			return;

		// Momentum and spring-back run first. Scrolling zeroes momentum as soon as any touch is
		// down, so a new touch stops a glide.
		Scrolling ();
		
		if ( InputTools.Get_Touch_Count () > 0)
		{
			Vector2 position_delta = new Vector2 (0,0);
			Touch touch = new Touch ();
			
			position_frame_before_last = position_last_frame;
			position_last_frame = position_this_frame;
			
			// In the editor the mouse position is read instead of touch 0, and the default Touch
			// value is passed to InputTools for the phase checks.
			if ( GameState.testing_in_editor == true ) 
				position_this_frame = Input.mousePosition;
			else
			{
				touch = Input.GetTouch(0);
				position_this_frame = touch.position;		
			}		
			
			// On the first frame of a touch, both history slots are set to the current point. This
			// makes the delta zero, so the previous touch's last position cannot cause a jump.
			if ( InputTools.Phase_is_Began(touch) )
			{
				position_frame_before_last = position_last_frame;
				position_last_frame = position_this_frame;
			}
			// Example: y values of 300, 310 and 325 over three frames give a delta of 25.
			position_delta = position_this_frame - position_frame_before_last;
			
			// DRAG SCROLLING
			if ( InputTools.Phase_is_Began(touch) )
			{}
			else if ( Mathf.Abs ( position_delta.y ) > m_max_delta_y_for_button_press || m_scrolling == true )
			{
				// Maps pixels to menu units, so 100 px of drag moves the menu 0.17 units inside
				// the limits. Past a limit the rate drops to 20% times the ratio of limit to
				// position. For example, at y = 4.5 it becomes 0.0017 * 0.2 * (3.9 / 4.5), about
				// 0.000295, so further dragging moves much less.
				float change_amount = 0.0017f;
				float y_pos = TRANS_COLLECTIONS_MENU.localPosition.y;
				if ( y_pos > COLLECTION_SCROLL_BOUNDRY_MAX_Y)				
					change_amount *= 0.2f*(COLLECTION_SCROLL_BOUNDRY_MAX_Y / y_pos);
				else if ( y_pos < COLLECTION_SCROLL_BOUNDRY_MIN_Y )
					change_amount *= 0.2f*(y_pos / COLLECTION_SCROLL_BOUNDRY_MIN_Y);
				
				Vector3 new_y_pos = TRANS_COLLECTIONS_MENU.localPosition;
				new_y_pos.y = TRANS_COLLECTIONS_MENU.localPosition.y + position_delta.y * change_amount;
				TRANS_COLLECTIONS_MENU.localPosition = new_y_pos;
				
				// Hard clamp at 0.6 beyond each limit, which is 4.5 at the top and 0.16 at the
				// bottom with the default limits. This also keeps y positive, so the ratio above
				// never changes sign.
				if ( TRANS_COLLECTIONS_MENU.localPosition.y > COLLECTION_SCROLL_BOUNDRY_MAX_Y + 0.6f )
				{
					Vector3 overflow_max_position = TRANS_COLLECTIONS_MENU.localPosition;
					overflow_max_position.y = COLLECTION_SCROLL_BOUNDRY_MAX_Y + 0.6f;
					TRANS_COLLECTIONS_MENU.localPosition = overflow_max_position;
				}
				else if ( TRANS_COLLECTIONS_MENU.localPosition.y < COLLECTION_SCROLL_BOUNDRY_MIN_Y - 0.6f )
				{
					Vector3 overflow_min_position = TRANS_COLLECTIONS_MENU.localPosition;
					overflow_min_position.y = COLLECTION_SCROLL_BOUNDRY_MIN_Y - 0.6f;
					TRANS_COLLECTIONS_MENU.localPosition = overflow_min_position;
				}		
				
				
				m_scrolling = true;
			}
			
			// SCROLLING END
			if ( InputTools.Phase_is_Ended(touch) )
			{
				// A fast release becomes momentum of 0.04 per pixel, clamped to ±3. A 50 px
				// two-frame delta gives 2, while a 100 px delta gives 4, which is clamped to 3.
				if ( Mathf.Abs ( position_delta.y ) > m_max_delta_y_for_button_press )
				{
					m_scrolling_momentum = position_delta.y * 0.04f;
	
					float max_vel = 3;
					
					if ( m_scrolling_momentum < 0 )			
						m_scrolling_momentum = Mathf.Clamp(m_scrolling_momentum, -max_vel, 0);
					else if ( m_scrolling_momentum > 0 )			
						m_scrolling_momentum = Mathf.Clamp(m_scrolling_momentum, 0, max_vel);					
				}
				
				
				m_scrolling = false;
			}	
			
			// BUTTON PRESS
			if ( InputTools.Phase_is_Began(touch) )
				m_delta_y_position_total_this_touch = 0;				
			else if ( InputTools.Phase_is_Ended(touch) )
			{
				// The tap test uses the total vertical travel of the whole touch, not just the
				// last delta, so a touch that moved out and back is still a drag.
				if ( m_delta_y_position_total_this_touch <= m_max_delta_y_for_button_press )
				{
					// The ray runs from the UI camera through the release point and is limited to
					// 100 units. The first collider it hits decides whether a trinket, the sell
					// button or a lock icon was pressed.
					Ray ray = GameState.ingameui_script.OBJ_UI_CAMERA.ScreenPointToRay(InputTools.Get_Position(touch));
					RaycastHit hit = new RaycastHit();		
					if ( Physics.Raycast(ray, out hit, 100) ) 
					{
						Button_Up ( hit.collider.gameObject );
					}
				}
				
				m_delta_y_position_total_this_touch = 0;
			}
			else 
				m_delta_y_position_total_this_touch += Mathf.Abs(position_delta.y);
		}
	}
	
	/// <summary>
	/// Parks the info area at y = -2 and clears any selected collectable and bonus icon. It then
	/// removes the preview copy and disables the component so Update stops handling input.
	/// </summary>
	public virtual void Exit_Collections_Screen () 
	{
		Vector3 new_pos = OBJ_INFO_AREA.transform.localPosition;
		new_pos.y = -2;
		OBJ_INFO_AREA.transform.localPosition = new_pos;		
		
		Unlick_Collectable_If_Needed ();
		Unlick_Bonus_Icon_If_Needed ();
		
		if ( GameState.game_type != "Europe" ) GameState.unlock_machine_collection_script.Hide_All_Displays ();
		
		if ( m_object_being_displayed ) 
		{
			m_collection_script_of_object_being_displayed.Unclick_Collectable ();
			Destroy ( m_object_being_displayed );
		}
		
		enabled = false;
	}		

	/// <summary>
	/// Takes a (collection, member) pair packed in a Vector2 and truncates both parts to int. The
	/// trinket drops at a random x between -0.3 and 0.3, with z = 0.
	/// </summary>
	public virtual void spawn_specific_trinket ( Vector2 item_index ) 
	{		
		StartCoroutine_Auto ( Spawn_Specific_Trinket ( (int)item_index.x, (int)item_index.y, UnityEngine.Random.Range (-0.3f, 0.3f), 0 ) );
	}
	
	/// <summary>
	/// Creates one trinket at the spawn point and registers it in both play-area arrays. For its
	/// first second, scaled by GameState.unpaused_game_speed, it is very light and pushed toward
	/// negative z. Afterwards its mass and drag rise with the unlocked bonus count; for example, 2
	/// bonuses add 0.2 to the original mass and 1.0 to the current drag.
	/// </summary>
	public virtual IEnumerator Spawn_Specific_Trinket ( int preset_collection_index, int preset_item_index, float x_position, float z_position ) {
		int spawn_location_index = sTools.Get_Next_Cycle_Pref ( "trinket_spawn_loc_index", 2 );
		
		GameObject trinket_prefab = COLLECTIONS_ARRAY[preset_collection_index].A_TRINKET_PREFABS [preset_item_index];		
		GameObject new_trinket = (GameObject)(Instantiate ( trinket_prefab, TRANS_TRINKET_SPAWN.position, TRANS_TRINKET_SPAWN.rotation ));
		Rigidbody trinket_rigidbody = new_trinket.rigidbody;
		float original_mass = trinket_rigidbody.mass;
		float original_drag = trinket_rigidbody.drag;
		
		trinket_rigidbody.mass = 0.05f;
		
		Vector3 current_velocity = trinket_rigidbody.velocity;
		current_velocity.z = -1.15f;
		trinket_rigidbody.velocity = current_velocity;		
		
		Transform trinket_transform = new_trinket.transform;
		
		// x comes from the argument and z from z_position, while y stays at the spawn point's
		// height.
		Vector3 position_x = trinket_transform.position;
		position_x.x = x_position;
		trinket_transform.position = position_x;
		Vector3 position_z = trinket_transform.position;
		position_z.z = z_position;
		
		trinket_transform.position = position_z;
		
		// A Prize component may fix the spawn orientation. Otherwise each axis gets a random
		// whole-degree angle from 0 to 359, because integer Random.Range excludes its maximum.
		Prize prize_script = (Prize)(new_trinket.GetComponent("Prize"));
		if ( prize_script ) trinket_transform.eulerAngles = prize_script.m_spawn_rotation; 
		else trinket_transform.eulerAngles = new Vector3 ( UnityEngine.Random.Range( 0, 360 ), UnityEngine.Random.Range( 0, 360 ), UnityEngine.Random.Range( 0, 360 ) );
		
		// Both arrays are pushed together, so index i names the same trinket in each.
		a_obj_trinkets_in_play_area.Push ( new_trinket );
		a_indices_trinkets_in_play_area.Push ( new Vector2 ( preset_collection_index, preset_item_index ) );
		
		GameState.sound_script.play_character_sfx ( "new_prize_appears" );
		GameObject new_sparkle = (GameObject)(Instantiate ( PREFAB_FX_NEW_TRINKET_SPARKLE, trinket_transform.position, trinket_transform.rotation ));
		new_sparkle.transform.parent = trinket_transform;		
		
		GameState.pan_player_script.Spawned_First_Prize ();		
		
		yield return new WaitForSeconds ( 1 * GameState.unpaused_game_speed );

		// The trinket may have been received or destroyed during the wait. In that case Unity's
		// object bool test is false and its physics is left alone.
		if ( new_trinket )
		{
			trinket_rigidbody.mass = original_mass + CollectionBonus.initial_bonuses_unlocked * 0.1f;
			trinket_rigidbody.drag = trinket_rigidbody.drag + CollectionBonus.initial_bonuses_unlocked * 0.5f;
			
			new_sparkle.particleEmitter.emit = false;
		}		
		
		// Saving after the wait records where the trinket has fallen to by then.
		GameState.collections_manager_script.Save_Trinkets_In_Game ();
	}
	
	/// <summary>
	/// Picks which trinket to drop. China and Japan share a pattern based on a roll from 0 to 100.
	/// A roll of 20 or less tries the luggage or backpack prize, and a roll of 50 or more tries the
	/// ticket collection, each only if the machine unlocking manager says its criteria are met.
	/// Every other case draws a random collection and member.
	/// </summary>
	public virtual void Spawn_Random_Trinket () 
	{
		float chanceToSpawnSpecificPrize;
		
		if (GameState.game_type == "China")
		{
			chanceToSpawnSpecificPrize = UnityEngine.Random.Range(0f, 100f);
            
			int itemIndex;
			int itemNumber = 0;
			
			if (chanceToSpawnSpecificPrize <= 20 && GameState.machine_unlocking_manager_script.MeetsCriteriaToSpawnLuggagePrize())
			{
				int luggageChance = UnityEngine.Random.Range(0, 100);
				itemIndex = LUGGAGE_INDEX;
				itemNumber = UnityEngine.Random.Range(0, COLLECTION_SIZE);
			}
			else if (chanceToSpawnSpecificPrize >= 50 && GameState.machine_unlocking_manager_script.MeetsCritieraToSpawnPrizeForTicket())
			{
				itemIndex = JAPANESE_INDEX;
				
				for (int itemCount = 0; itemCount < COLLECTION_SIZE; itemCount++)
				{
					// Finds the first Japanese member not yet owned; the key has collection 1
					// written in, the same value as JAPANESE_INDEX. If all four are owned,
					// itemNumber stays 0.
					var uniqueCount = sTools.Get_Pref(GameState.game_type + "_collectable1" + itemCount, 0);
					
					if (uniqueCount < 1)
					{
						itemNumber = itemCount;
						break;
					}
				}
			}
			else
			{
				// Integer Random.Range excludes its maximum, so the last two entries of
				// COLLECTIONS_ARRAY are never drawn here.
				itemIndex = UnityEngine.Random.Range(0, COLLECTIONS_ARRAY.Length - 2);
				
                // prevent Japanese from spawning before Level 10
				while(itemIndex == JAPANESE_INDEX && Progression.current_level < 10) itemIndex = UnityEngine.Random.Range(0, COLLECTIONS_ARRAY.Length - 2);
				
				// A locked dragon collection is swapped, 50/50, for either a collection below
				// DRAGONS_INDEX (0 to 4, still excluding Japanese below level 10) or one of the
				// three zodiac lists (6 to 8). The +1 is needed because the maximum is exclusive.
				if (itemIndex == DRAGONS_INDEX && COLLECTIONS_ARRAY[itemIndex].These_Prizes_Are_Locked() == true)
				{
					if (UnityEngine.Random.Range(0, 2) == 0)
					{
						itemIndex = UnityEngine.Random.Range(0, DRAGONS_INDEX);
						
                        // prevent Japanese from spawning before Level 10
                        while(itemIndex == JAPANESE_INDEX && Progression.current_level < 10) itemIndex = UnityEngine.Random.Range(0, DRAGONS_INDEX);
					}
					else
						itemIndex = UnityEngine.Random.Range(ZODIAC_A_LIST_INDEX, ZODIAC_C_LIST_INDEX+1);
				}
				
				itemNumber = UnityEngine.Random.Range(0, COLLECTION_SIZE);
			}	
			
			StartCoroutine_Auto ( Spawn_Specific_Trinket ( itemIndex, itemNumber, UnityEngine.Random.Range (-0.3f, 0.3f), 0 ) );
		}
		else if (GameState.game_type == "Japan")
		{			
			chanceToSpawnSpecificPrize = UnityEngine.Random.Range(0f, 100f);
            
			int itemIndex;
			int itemNumber = 0;
			
			if (chanceToSpawnSpecificPrize <= 20 && GameState.machine_unlocking_manager_script.MeetsCriteriaToSpawnLuggagePrize())
			{
				int luggageChance = UnityEngine.Random.Range(0, 100);
				itemIndex = BACKPACK_INDEX;
				itemNumber = UnityEngine.Random.Range(0, COLLECTION_SIZE);
			}
			else if (chanceToSpawnSpecificPrize >= 50 && GameState.machine_unlocking_manager_script.MeetsCritieraToSpawnPrizeForTicket())
			{
				itemIndex = SHIPS_INDEX;
				
				// Same first-unowned search for the ships collection, using the general key
				// format; for example, member 2 reads Japan_collectable82.
				for (int itemCount = 0; itemCount < COLLECTION_SIZE; itemCount++)
				{
					var uniqueCount = sTools.Get_Pref(GameState.game_type + "_collectable" + itemIndex + itemCount, 0);
					
					if (uniqueCount < 1)
					{
						itemNumber = itemCount;
						break;
					}
				}
			}
			else
			{
				// Here only the last entry of COLLECTIONS_ARRAY is excluded.
				itemIndex = UnityEngine.Random.Range(0, COLLECTIONS_ARRAY.Length - 1);
				
				while(itemIndex == SHIPS_INDEX && Progression.current_level < 10) itemIndex = UnityEngine.Random.Range(0, COLLECTIONS_ARRAY.Length - 1);                
				
				// Above level 10 the ships collection is forced once, and the spawned_ships
				// PlayerPrefs flag stops it repeating. At exactly level 10, neither the reroll
				// above nor this override applies.
				if(Progression.current_level > 10 && PlayerPrefs.GetInt("spawned_ships", 0) == 0)
				{
					itemIndex = SHIPS_INDEX;
					
					PlayerPrefs.SetInt("spawned_ships", 1);
				}
				
				itemNumber = UnityEngine.Random.Range(0, COLLECTION_SIZE);
			}	

			StartCoroutine_Auto ( Spawn_Specific_Trinket ( itemIndex, itemNumber, UnityEngine.Random.Range (-0.3f, 0.3f), 0 ) );
		}
		else
		{
			// Any other game type draws uniformly from all collections and members.
			int item_index = UnityEngine.Random.Range (0, COLLECTIONS_ARRAY.Length);
			int item_number = UnityEngine.Random.Range (0, COLLECTION_SIZE);
			
			StartCoroutine_Auto ( Spawn_Specific_Trinket ( item_index, item_number, UnityEngine.Random.Range (-0.3f, 0.3f), 0 ) );
		}
	}
	
	/// <summary>
	/// Shows a tier unlock for one collection. For China's Japanese collection and Japan's ships
	/// collection, it first grants the travel ticket if not yet held. If that completes the set of
	/// three items, the tier popup and the jump to the collections screen are skipped. The sequence
	/// then freezes Update input, enables the component, fades the popup in and out and sparkles
	/// over the lock icon, taking about 5.5 s of fixed waits plus the fade steps.
	/// </summary>
	public virtual IEnumerator Unlocking_Display (int collection_index, int tier ) 
	{
		yield return new WaitForSeconds ( 0.45f );
		
		bool showTierUnlockedPopupAndTakeUserToCollectionsScreen = true;
		
		MachineUnlockingManager mum = Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager;
		
		// If passport and luggage are already held, the ticket completes the set, so the prize
		// popup is moved off screen to x = -5.
		if (GameState.game_type == "China" && collection_index == JAPANESE_INDEX && mum.obtainedTicket == 0)
		{
			if(mum && mum.obtainedTicket == 0 && mum.obtainedPassport != 0 && mum.obtainedLuggage != 0)
			{
                // Move popup off screen
                GameObject goJapan = GameObject.Find("apopup_Prize");
        
                if(goJapan)
                {
                    Vector3 new_pos = goJapan.transform.localPosition;
                    new_pos.x = -5f;

                    goJapan.transform.localPosition = new_pos;
                }
			}
			
			if(mum && mum.obtainedTicket == 0) GameState.machine_unlocking_manager_script.ObtainTicket();
			
			SendMessage ( "Update_Unlocking_Display_Values" );
			
			if (mum && GameState.game_type == "China" && mum.obtainedPassport != 0 && mum.obtainedLuggage != 0 && mum.obtainedTicket != 0)
				showTierUnlockedPopupAndTakeUserToCollectionsScreen = false;
		}
		else if (GameState.game_type == "Japan" && collection_index == SHIPS_INDEX && mum.obtainedTicketEurope == 0)
		{
			if(mum && mum.obtainedTicketEurope == 0 && mum.obtainedPassport != 0 && mum.obtainedBackpack != 0)
			{
                // Move popup off screen
                GameObject goEurope = GameObject.Find("apopup_Prize");
        
                if(goEurope)
                {
                    Vector3 new_pos = goEurope.transform.localPosition;
                    new_pos.x = -5f;

                    goEurope.transform.localPosition = new_pos;
                }
			}
			
            if(mum && mum.obtainedTicketEurope == 0) GameState.machine_unlocking_manager_script.ObtainTicketEurope();
			
			SendMessage ( "Update_Unlocking_Display_Values" );
			
			if (mum && GameState.game_type == "Japan" && mum.obtainedBackpack != 0 && mum.obtainedTicketEurope != 0 && mum.obtainedPassport != 0)
				showTierUnlockedPopupAndTakeUserToCollectionsScreen = false;
		}
		
		// Records which collection is being shown. The labels are refreshed so the new count is
		// visible when the screen opens.
		m_index_getting_unlocked = collection_index;
		Collection collection_script = COLLECTIONS_ARRAY [collection_index];
		Set_Collectable_Counts_Display ();
		
		if ( showTierUnlockedPopupAndTakeUserToCollectionsScreen == true )
		{
			GameState.ingameui_script.Set_Position_To_Collections_Active ();	
			Vector3 scroll_pos = TRANS_COLLECTIONS_MENU.localPosition;
			// Scrolls straight to the collection's own best-visibility y, without momentum.
			scroll_pos.y = collection_script.BEST_VISIBILITY_POS_Y;
			TRANS_COLLECTIONS_MENU.localPosition = scroll_pos;
		}
		

		m_unlocking_display = true;		
		
		enabled = true;
		
		yield return new WaitForSeconds ( 0.55f );			
		
		if (showTierUnlockedPopupAndTakeUserToCollectionsScreen == true)
		{
			OBJ_REWARD_UNLOCKED.SetActiveRecursively ( true );
			// tier is shown as passed in, out of a fixed total of 6.
			TEXT_UNLOCKED.text = "Tier " + tier + " of 6 unlocked!";
			if ( OBJ_REWARD_UNLOCKED && OBJ_REWARD_UNLOCKED.renderer && OBJ_REWARD_UNLOCKED.renderer.material )
			{
				Color current_color = OBJ_REWARD_UNLOCKED.renderer.material.color;		
				current_color.a = 1.0f;
				OBJ_REWARD_UNLOCKED.renderer.material.color = current_color;
				// Fades in with alpha steps of 0.1, about 11 waits of 0.01 s, and each wait lasts
				// at least one frame.
				for ( float scaled = 0; scaled <= 1.0f; scaled += 0.1f)
				{
					Color new_color = OBJ_REWARD_UNLOCKED.renderer.material.color;
					new_color.a = scaled;
					OBJ_REWARD_UNLOCKED.renderer.material.color = new_color;
					yield return new WaitForSeconds(0.01f);
				}
				
				yield return new WaitForSeconds(0.25f);
			}
		
			GameState.sound_script.play_menu_sfx ( "collection_unlocked" );
		}
		
		yield return new WaitForSeconds ( 0.45f );
		
		EMITTER_SPARKLE.emit = true;
		
		collection_script.Switch_Tier_Icon ( tier );
		// The sparkles sit on the collection's lock icon, moved 0.3 units toward negative z.
		EMITTER_SPARKLE.transform.position = collection_script.OBJ_LOCK.transform.position;
		
		Vector3 new_pos_of_sparkle = EMITTER_SPARKLE.transform.position;
		new_pos_of_sparkle.z = EMITTER_SPARKLE.transform.position.z - 0.3f;
		EMITTER_SPARKLE.transform.position = new_pos_of_sparkle;
		
		yield return new WaitForSeconds ( 2.5f );
		
		if (showTierUnlockedPopupAndTakeUserToCollectionsScreen == true)
		{			
			// Fades out with steps of 0.05, so it takes about twice as many waits as the fade-in.
			for ( float scaled1 = 1.0f; scaled1 >= 0; scaled1 -= 0.05f)
			{
				Color new_color = OBJ_REWARD_UNLOCKED.renderer.material.color;
				new_color.a = scaled1;
				OBJ_REWARD_UNLOCKED.renderer.material.color = new_color;
				yield return new WaitForSeconds(0.01f);
			}
		}

		// Input is handed back to Update here, before the sparkle emitter and the text background
		// are switched off.
		OBJ_REWARD_UNLOCKED.active = false;
		m_unlocking_display = false;
		
		yield return new WaitForSeconds ( 0.25f );	
		
		EMITTER_SPARKLE.emit = false;
		
		yield return new WaitForSeconds ( 1 );
		
		OBJ_UNLOCKED_TEXT_BACKGROUND.SetActiveRecursively ( false );
	}
	
	/// <summary>
	/// Handles a received trinket. It finds the trinket in the play-area list, and the same index
	/// gives its (collection, member) pair from the parallel array. That pair is added to the saved
	/// counts, then both entries are removed and the object is destroyed.
	/// </summary>
	public virtual IEnumerator Trinket_Recieved ( GameObject trinket )
	{
		for ( int index = 0; index < a_obj_trinkets_in_play_area.length; index++ )
		{
			if ( trinket == a_obj_trinkets_in_play_area [ index ] )
			{
				if (GameState.game_type == "China")
				{
					// Clone names mark the special prizes: luggage in China and the backpack in
					// Japan also count toward the machine unlock, and the unlock display is
					// refreshed at once.
					if (trinket.name == "Luggage(Clone)")
					{
						GameState.machine_unlocking_manager_script.ObtainLuggage();
						(GetComponent(typeof(UnlockMachineCollection)) as UnlockMachineCollection).Update_Unlocking_Display_Values();
					}
				}
				else if (GameState.game_type == "Japan")
				{
					if (trinket.name == "Backpack(Clone)")
					{
						GameState.machine_unlocking_manager_script.ObtainBackpack();
						(GetComponent(typeof(UnlockMachineCollection)) as UnlockMachineCollection).Update_Unlocking_Display_Values();
					}
				}
				
				bool spawnFireworks = true;
				
				// China's dynamic dragon prizes are received without fireworks.
				if (GameState.game_type == "China")	if (trinket.name == "Dragon_Dynamic(Clone)" || trinket.name == "Dragon_Dynamic_Easy(Clone)") spawnFireworks = false;
				
				var trinket_values = (Vector2)(a_indices_trinkets_in_play_area [ index ]);
				int set_value = (int)trinket_values.x;
				int member_value = (int)trinket_values.y;
				Add_To_Collection ( set_value, member_value );
				
				a_obj_trinkets_in_play_area.RemoveAt ( index );
				a_indices_trinkets_in_play_area.RemoveAt ( index );
				
				Destroy ( trinket );
				
				// Incremented before the save and the 2.1 s fireworks wait and decremented after
				// them. This keeps EMITTER_PRIZES_FX on while any received trinket is still in
				// that window.
				m_prizes_recieved_queue++;
				
				GameState.collections_manager_script.Save_Trinkets_In_Game();
				
				if ( spawnFireworks == true )
				{
					StartCoroutine_Auto ( GameState.game_script.Fireworks () );
					yield return new WaitForSeconds(0.1f);
					
					GameState.sound_script.play_character_sfx ( "fireworks" );
					yield return new WaitForSeconds(2f);
				}
				
				m_prizes_recieved_queue--;
				
				if ( m_prizes_recieved_queue <= 0 )
					EMITTER_PRIZES_FX.emit = false;
			}
		}
	}
	
	/// <summary>
	/// Removes a trinket from both play-area arrays at the same index and destroys it, without
	/// changing any saved count.
	/// </summary>
	public virtual void Remove_Trinket_From_Play ( GameObject trinket )
	{
		for ( int index = 0; index < a_obj_trinkets_in_play_area.length; index++ )
		{
			if ( trinket == a_obj_trinkets_in_play_area [ index ] )
			{
				var trinket_values = (Vector2)(a_indices_trinkets_in_play_area [ index ]);
				
				a_obj_trinkets_in_play_area.RemoveAt ( index );
				a_indices_trinkets_in_play_area.RemoveAt ( index );
				
				Destroy ( trinket );
			}		
		}
	}
	
	public virtual int Get_Dragons_Index ( )
	{
		return DRAGONS_INDEX;
	}
	
	// COLLECTING ///////////////////////////////////////////////	
	public virtual void Add_To_Collection ( int set_value, int member_value ) 
	{
		// The key is game type + "_collectable" + collection + member with no separator; for
		// example, collection 3 member 2 in Europe is Europe_collectable32. The count is read,
		// incremented and written back.
		string string_collectable_unique = GameState.game_type + "_collectable" + set_value + member_value;
		var collectable_unique_value = sTools.Get_Pref ( string_collectable_unique, 0 ) + 1;
		PlayerPrefs.SetInt ( string_collectable_unique, collectable_unique_value );
		
		Collection set_script = COLLECTIONS_ARRAY [ set_value ];
		// Tier status is refreshed before the member's count label.
		set_script.Update_Tier_Status ();
		set_script.Update_Prize_Count ( member_value, collectable_unique_value );
	}
	
	public virtual void Remove_From_Collection ( int set_value, int member_value ) 
	{
		// Writes the stored count minus one and leaves the collection's labels and tier status
		// unchanged.
		string string_collectable_unique = GameState.game_type + "_collectable" + set_value + member_value;
		var collectable_unique_value = sTools.Get_Pref ( string_collectable_unique, 0 );
		PlayerPrefs.SetInt ( string_collectable_unique, collectable_unique_value - 1 );
	}
	
	/// <summary>
	/// Runs from Start_CM. It walks every collection and member as one flat index; for example,
	/// count 13 with COLLECTION_SIZE 4 is collection 3, member 1, key China_collectable31. For each
	/// it writes the "xN" label, assigns the collection its index and starts its Attach_Lock_Icon
	/// coroutine on every pass.
	/// </summary>
	public virtual void Set_Collectable_Counts_Display_Start ()
	{
		int collectablesArrayLength = COLLECTIONS_ARRAY.Length * COLLECTION_SIZE;		

		for ( int count = 0; count < collectablesArrayLength; count++ )
		{
			// Produces the same key format as Add_To_Collection.
			string string_collectable_unique = GameState.game_type + "_collectable" + (count / COLLECTION_SIZE) + string.Empty + (count % COLLECTION_SIZE);
			var collectable_unique_value = sTools.Get_Pref ( string_collectable_unique, 0 );			
			int collection_index = count / COLLECTION_SIZE;						
			Collection collection = COLLECTIONS_ARRAY [ collection_index ];	
			StartCoroutine_Auto(collection.Attach_Lock_Icon());	
			collection.m_collection_index = collection_index;			
			collection.A_COLLECTABLES_TEXT [ count % COLLECTION_SIZE ].text = "x" + collectable_unique_value;
		}
	}
	
	/// <summary>
	/// The same label refresh, without the index assignment and lock icon setup; Unlocking_Display
	/// calls it after counts change.
	/// </summary>
	public virtual void Set_Collectable_Counts_Display ()
	{
		int collectablesArrayLength = COLLECTIONS_ARRAY.Length * COLLECTION_SIZE;

		for ( int count = 0; count < collectablesArrayLength; count++ )
		{            
			string string_collectable_unique = GameState.game_type + "_collectable" + (count / COLLECTION_SIZE) + string.Empty + (count % COLLECTION_SIZE);
			var collectable_unique_value = sTools.Get_Pref ( string_collectable_unique, 0 );
			int collection_index = count / COLLECTION_SIZE;			
			Collection collection = COLLECTIONS_ARRAY [ collection_index ];
			collection.A_COLLECTABLES_TEXT [ count % COLLECTION_SIZE ].text = "x" + collectable_unique_value;
		}
	}
	
	/// <summary>
	/// Clears the current selection by removing the preview copy and telling its collection to
	/// deselect. It also hides the sell button, the selling warning and the trade message.
	/// </summary>
	public virtual void Unlick_Collectable_If_Needed ()
	{
		if ( m_object_being_displayed )
			Destroy ( m_object_being_displayed );
		
		if ( m_collection_script_of_object_being_displayed )
			m_collection_script_of_object_being_displayed.Unclick_Collectable ();
		
		OBJ_T_SELLING_WILL_LOCK.active = false;
		OBJ_B_SELL.active = false;
		TEXT_LINE_3_TRADE_MESSAGE.text = string.Empty;
	}
	
	/// <summary>
	/// Hides the lock icon highlight box and the collection bonus lines.
	/// </summary>
	public virtual void Unlick_Bonus_Icon_If_Needed ()
	{
		TRANS_SELECTED_LOCK_BOX.gameObject.active = false;
		OBJ_LINE_1_COLLECTION_BONUS.active = false;
		TEXT_LINE_2_BONUS_MESSAGE.text = string.Empty;
	}	
	
	public virtual void Show_Bonus_Icon_Box ( Vector3 new_position )
	{
		TRANS_SELECTED_LOCK_BOX.gameObject.active = true;		
		// The position is set in world space first, and the small offset below is then applied in
		// local space.
		TRANS_SELECTED_LOCK_BOX.position = new_position;
		
		// Lock box should be closer to camera than bonus icon
		Vector3 old_lock_box_pos = TRANS_SELECTED_LOCK_BOX.localPosition;
		old_lock_box_pos.z = TRANS_SELECTED_LOCK_BOX.localPosition.z - 0.001f;
		TRANS_SELECTED_LOCK_BOX.localPosition = old_lock_box_pos;
	}
	
	public virtual void Show_Prize_Selection_Box ( Vector3 new_position )
	{
		TRANS_SELECTION_BOX.gameObject.active = true;
		TRANS_SELECTION_BOX.position = new_position;
	}
	
	/// <summary>
	/// Shows a selected collectable. It lifts the info area, clears the previous selection and asks
	/// the trinket's parent Collection to mark it clicked. For unlocked collections, a copy of the
	/// returned display object becomes a static UI preview. It is stripped of physics, children and
	/// collider, untagged, moved to the UI layer, given any Prize display settings and drawn at
	/// render queue 10000, above the 8000 top panel.
	/// </summary>
	public virtual void Clicked_On_Trinket ( GameObject touched_object )
	{
		Move_Sell_Area_Up ();		
		
		Unlick_Collectable_If_Needed ();
		
		
		if ( touched_object.transform.parent != null )
			m_collection_script_of_object_being_displayed = (Collection)(touched_object.transform.parent.GetComponent(typeof(Collection)));
		else
		{
			Debug.LogWarning("touched_object.transform.parent is NULL");
			return;
		}
		
		if ( m_collection_script_of_object_being_displayed == null ) 
			return;
		
		// The collection is told about the click even when its prizes are locked; only the 3D
		// preview is skipped.
		GameObject display_object = m_collection_script_of_object_being_displayed.Clicked_Collectable ( touched_object );
		
		if ( m_collection_script_of_object_being_displayed.These_Prizes_Are_Locked () == true ) 
			return;
		
		GameObject copy_object = (GameObject)(Instantiate ( display_object, TRANS_SELECTED_SPAWN_POINT.position, TRANS_SELECTED_SPAWN_POINT.rotation ));
		Destroy ( copy_object.rigidbody );
		foreach ( Transform child in copy_object.gameObject.transform )
		{
			Destroy ( child.gameObject );
		}
		Destroy ( copy_object.collider );
		// Untagging, together with the removed collider, keeps the preview from being handled as a
		// Trinket in Button_Up.
		copy_object.tag = "Untagged";
		copy_object.layer = LayerMask.NameToLayer ( "UI" );
		
		Transform copy_transform = copy_object.transform;
		int collection_index = m_collection_script_of_object_being_displayed.m_collection_index;
		int object_display_index = m_collection_script_of_object_being_displayed.m_object_on_display_index;
		
		Prize copy_prize_script = (Prize)(copy_object.GetComponent("Prize"));
		if ( copy_prize_script )
		{
			// Each Prize setting is applied only when it differs from its default: zero offset,
			// zero rotation or unit scale.
			if ( copy_prize_script.m_display_offset != Vector3.zero )
				copy_transform.position = copy_transform.position + copy_prize_script.m_display_offset;
			 
			if ( copy_prize_script.m_display_rotation != Vector3.zero )
				copy_transform.eulerAngles = copy_prize_script.m_display_rotation;
			
			 if ( copy_prize_script.m_display_scale != Vector3.one )
				copy_transform.localScale = copy_prize_script.m_display_scale;
		}
		
		if ( copy_object.renderer )
		{
			for ( int qm_count = 0; qm_count < copy_object.renderer.materials.Length; qm_count++ )
				copy_object.renderer.materials [ qm_count ].renderQueue = 10000;
		}
		
		// The 0.3 shrink applies on top of any Prize scale; for example, a display scale of (2, 2,
		// 2) ends at (0.6, 0.6, 0.6).
		copy_transform.localScale = copy_object.transform.localScale * 0.3f;
		
		m_object_being_displayed = copy_object;
		
		m_clicked_display_object = touched_object;
	}
	
	/// <summary>
	/// Dispatches a tap by what the ray hit. A Trinket-tagged object opens its preview, and the
	/// sell button sells the selected collectable and refreshes the warning. A Lock_Icon shows the
	/// bonus message of the collection whose OBJ_LOCK was hit.
	/// </summary>
	public virtual void Button_Up ( GameObject touched_object )
	{
		if ( touched_object.tag == "Trinket" )
		{
			if ( GameState.unlock_machine_collection_script ) GameState.unlock_machine_collection_script.Hide_All_Unlock_Machine_Displays_If_Needed () ;
			Clicked_On_Trinket ( touched_object );			
		}
		else if ( touched_object == OBJ_B_SELL)
		{			
			if ( m_collection_script_of_object_being_displayed )
			{
				m_collection_script_of_object_being_displayed.Sell_Trinket ();
				Sell_Warning_Text ();
			}
		}
		else if ( touched_object.tag == "Lock_Icon" )
		{
			Unlick_Collectable_If_Needed ();
			
			if ( GameState.unlock_machine_collection_script ) GameState.unlock_machine_collection_script.Hide_All_Unlock_Machine_Displays_If_Needed () ;
			
			// Linear search over the collections; the first match wins and stops the loop.
			for ( int lock_count = 0; lock_count < COLLECTIONS_ARRAY.Length; lock_count++ )
			{
				if ( touched_object == COLLECTIONS_ARRAY [ lock_count ].OBJ_LOCK )
				{
					Move_Sell_Area_Up ();
					
					if ( m_object_being_displayed )
					{
						m_collection_script_of_object_being_displayed.Unclick_Collectable ();
						Destroy ( m_object_being_displayed );
					}
					

					Show_Bonus_Icon_Box ( touched_object.transform.position);
					OBJ_LINE_1_COLLECTION_BONUS.active= true;
					TEXT_LINE_2_BONUS_MESSAGE.text = COLLECTIONS_ARRAY [ lock_count ].Get_Bonus_Message ();
					break;
				}		
			}		
		}
	}
	
	public virtual void Hide_Prize_Selection_Box ()
	{
		TRANS_SELECTION_BOX.gameObject.active = false;
	}

	/// <summary>
	/// Lifts the info area to the y of ADS_SELECTED_BACKGROUND_TRANS; Exit_Collections_Screen moves
	/// it back down to -2.
	/// </summary>
	public virtual void Move_Sell_Area_Up() {
		Vector3 new_pos = OBJ_INFO_AREA.transform.localPosition;
		new_pos.y = ADS_SELECTED_BACKGROUND_TRANS.localPosition.y ;
		OBJ_INFO_AREA.transform.localPosition = new_pos;		
	}
	
	public virtual void Sell_Warning_Text () 
	{
		// Needs a current selection. The warning shows only when the selected collection reports
		// that selling would lock its bonus.
		if ( m_collection_script_of_object_being_displayed.Selling_Will_Lock_Bonus () == true) OBJ_T_SELLING_WILL_LOCK.active = true;
		else OBJ_T_SELLING_WILL_LOCK.active = false;
		
	}
	
	public virtual void Set_Sell_Display_Text ( string trade_message )
	{
		// Shows the sell button with the given trade message, then refreshes the warning for the
		// current selection.
		OBJ_B_SELL.active = true;

		TEXT_LINE_3_TRADE_MESSAGE.text = trade_message;
		Sell_Warning_Text ();
	}
	
	// TRINKET REMOVAL AND LOADING IN
	public virtual void OnApplicationPause ( bool paused ) 
	{
		// Saving on pause as well as on quit keeps in-play trinkets when a mobile app is suspended
		// and later closed without a quit call.
		if ( paused == true )
		{
			Save_Trinkets_In_Game ();
		}
	}
	
	public virtual void OnApplicationQuit () 
	{
		Save_Trinkets_In_Game ();	
	}	
	
	/// <summary>
	/// Writes each in-play trinket under per-index keys, such as Japan_s_trink_pos_x3 for the
	/// fourth trinket's x, and writes the count last. Keys above the count remain but are never
	/// read, because loading stops at the stored count.
	/// </summary>
	public virtual void Save_Trinkets_In_Game () 
	{	
		if ( m_loaded_saved_trinkets == false )
		{
			return;
		}
		
		int trinket_count = 0;
		for ( int indice_count = 0; indice_count < a_indices_trinkets_in_play_area.length; indice_count++ )
		{
			Vector2 trinket_values = (Vector2)(a_indices_trinkets_in_play_area [ indice_count ]);
			// Stops if the object array is shorter than the index array, so only complete pairs
			// are saved and counted.
			if ( indice_count >= a_obj_trinkets_in_play_area.length )
			{
				break;
			}
			GameObject trinket_item = (GameObject)(a_obj_trinkets_in_play_area [ indice_count ]);
			Transform trinket_transform = trinket_item.transform;
			
			PlayerPrefs.SetInt ( GameState.game_type + "_s_trink_set" + indice_count, (int)trinket_values.x );
			PlayerPrefs.SetInt ( GameState.game_type + "_s_trink_member" + indice_count, (int)trinket_values.y );
			PlayerPrefs.SetFloat ( GameState.game_type + "_s_trink_pos_x" + indice_count, trinket_transform.position.x );
			PlayerPrefs.SetFloat ( GameState.game_type + "_s_trink_pos_y" + indice_count, trinket_transform.position.y );
			PlayerPrefs.SetFloat ( GameState.game_type + "_s_trink_pos_z" + indice_count, trinket_transform.position.z );
			PlayerPrefs.SetFloat ( GameState.game_type + "_s_trink_angle_x" + indice_count, trinket_transform.eulerAngles.x );
			PlayerPrefs.SetFloat ( GameState.game_type + "_s_trink_angle_y" + indice_count, trinket_transform.eulerAngles.y );
			PlayerPrefs.SetFloat ( GameState.game_type + "_s_trink_angle_z" + indice_count, trinket_transform.eulerAngles.z );
			
			trinket_count++;
		}
		PlayerPrefs.SetInt ( GameState.game_type + "_trinks_saved", trinket_count );
	}
	
	// START - LOAD SAVED TRINKETS
	public virtual void Load_Trinkets_In_Game ()
	{
		// Rebuilds trinkets from the saved keys. Entries whose collection or member index falls
		// outside COLLECTIONS_ARRAY or its prefab list are skipped before anything is pushed, so
		// both arrays stay aligned. Missing position or angle keys default to 1. Each restored
		// trinket is checked against the load bounds, and m_loaded_saved_trinkets is set at the
		// end to allow saving.
		int trinket_count = sTools.Get_Pref ( GameState.game_type + "_trinks_saved", 0 );
		
		for ( int trink_count = 0; trink_count < trinket_count; trink_count++ )
		{
			Vector2 trinket_values = new Vector2 ( 0, 0 );
			trinket_values.x = sTools.Get_Pref ( GameState.game_type + "_s_trink_set" + trink_count, 0 );
			trinket_values.y = sTools.Get_Pref ( GameState.game_type + "_s_trink_member" + trink_count, 0 );
			
			if (GameState.game_type == "China")
			{
				// A saved China dynamic dragon hides the static dragon, and
				// Destroy_If_Out_Of_Bounds shows it again if that trinket is removed.
				if (trinket_values.x == DYNAMIC_DRAGON_INDEX)
				{
					staticDragon.active = false;
				}
			}
			
			// x + 1 > Length is the same as x >= Length; for example, index 11 with 11 collections
			// is skipped.
			if ( trinket_values.x + 1 > COLLECTIONS_ARRAY.Length )
				continue;
			if ( trinket_values.x < 0 )
				continue;			
			if ( trinket_values.y + 1 > COLLECTIONS_ARRAY [(int) trinket_values.x ].A_TRINKET_PREFABS.Length )
				continue;
			if ( trinket_values.y < 0 )
				continue;
			
			a_indices_trinkets_in_play_area.Push ( trinket_values );
			
			GameObject trinket_prefab = COLLECTIONS_ARRAY [ (int)trinket_values.x ].A_TRINKET_PREFABS [ (int) trinket_values.y ];		
			GameObject new_trinket = (GameObject)(Instantiate ( trinket_prefab, TRANS_TRINKET_SPAWN.position, TRANS_TRINKET_SPAWN.rotation ));
			
			a_obj_trinkets_in_play_area.Push ( new_trinket );
		
			Transform trinket_transform = new_trinket.transform;
			Vector3 new_x = trinket_transform.position;
			new_x.x = sTools.Get_Pref ( GameState.game_type + "_s_trink_pos_x" + trink_count, 1f );
			trinket_transform.position = new_x;				
			
			Vector3 new_y = trinket_transform.position;
			new_y.y = sTools.Get_Pref ( GameState.game_type + "_s_trink_pos_y" + trink_count, 1f );
			trinket_transform.position = new_y;				
			
			Vector3 new_z = trinket_transform.position;
			new_z.z = sTools.Get_Pref ( GameState.game_type + "_s_trink_pos_z" + trink_count, 1f );
			trinket_transform.position = new_z;				
			
			// Angles are set one axis at a time, reading eulerAngles back in between. Unity
			// recomputes those values from the rotation, so the other axes may come back as
			// different but equivalent angles.
			Vector3 new_angle = trinket_transform.eulerAngles;
			new_angle.x = sTools.Get_Pref ( GameState.game_type + "_s_trink_angle_x" + trink_count, 1f ); 
			trinket_transform.eulerAngles = new_angle;
			
			Vector3 new_angle2 = trinket_transform.eulerAngles;
			new_angle2.y = sTools.Get_Pref ( GameState.game_type + "_s_trink_angle_y" + trink_count, 1f ); 
			trinket_transform.eulerAngles = new_angle2;
			
			Vector3 new_angle3 = trinket_transform.eulerAngles;
			new_angle3.z = sTools.Get_Pref ( GameState.game_type + "_s_trink_angle_z" + trink_count, 1f ); 
			trinket_transform.eulerAngles = new_angle3;
			
			Destroy_If_Out_Of_Bounds ( trinket_transform );
		}
		
		m_loaded_saved_trinkets = true;
	}
	
	/// <summary>
	/// Removes a trinket whose world position lies outside the load box on any axis; a point
	/// exactly on a limit stays. For example, (0, 2, 0) is removed because y exceeds 1.5.
	/// </summary>
	public virtual void Destroy_If_Out_Of_Bounds ( Transform trinket_transform ) 
	{
		bool outside_of_bounds = false;
		if ( trinket_transform.position.x < LOAD_MIN_X || trinket_transform.position.x > LOAD_MAX_X )
			outside_of_bounds = true;
		if ( trinket_transform.position.y < LOAD_MIN_Y || trinket_transform.position.y > LOAD_MAX_Y )
			outside_of_bounds = true;
		if ( trinket_transform.position.z < LOAD_MIN_Z || trinket_transform.position.z > LOAD_MAX_Z )
			outside_of_bounds = true;		

		if ( outside_of_bounds == true )
		{
			Remove_Trinket_From_Play ( trinket_transform.gameObject );
            // The name can still be read after Remove_Trinket_From_Play because Destroy takes
            // effect only at the end of the frame.
            if (trinket_transform.gameObject.name == "Dragon_Dynamic(Clone)" || trinket_transform.gameObject.name == "Dragon_Dynamic_Easy(Clone)") {
				staticDragon.active = true;
			}
		}
	}
	

	
	/// <summary>
	/// Runs before input handling on every enabled frame. Any touch cancels momentum. With no
	/// touch, momentum above 0.025 decays and moves the menu, by ×0.92 per frame inside the limits
	/// and ×0.3 past one. Once it is below that, an overscrolled menu returns at RETURN_SPEED and
	/// snaps to the limit.
	/// </summary>
	public virtual void Scrolling () 
	{		
		if ( InputTools.Get_Touch_Count () > 0 )
			m_scrolling_momentum = 0;
		else
		{			
			float pos_y = TRANS_COLLECTIONS_MENU.localPosition.y;
			
			// Example: momentum 2 inside the limits becomes 1.84, then about 1.69, and falls to
			// 0.025 after roughly 53 frames.
			if ( Mathf.Abs ( m_scrolling_momentum ) > 0.025f )
			{
				if ( pos_y > COLLECTION_SCROLL_BOUNDRY_MAX_Y )				
					m_scrolling_momentum *= 0.3f;				
				else if ( pos_y < COLLECTION_SCROLL_BOUNDRY_MIN_Y )				
					m_scrolling_momentum *= 0.3f;											
				else					
					m_scrolling_momentum *= 0.92f;
				
				Vector3 new_pos = TRANS_COLLECTIONS_MENU.localPosition;
				new_pos.y = TRANS_COLLECTIONS_MENU.localPosition.y + m_scrolling_momentum * Time.deltaTime;
				TRANS_COLLECTIONS_MENU.localPosition = new_pos;
			}
			else if ( pos_y > COLLECTION_SCROLL_BOUNDRY_MAX_Y )
			{
				// At 2.5 units per second and 0.02 s per frame, a menu at 4.2 moves to 4.15. A
				// step that would cross 3.9 snaps exactly to it.
				float new_y = pos_y - RETURN_SPEED * Time.deltaTime;
				if ( new_y <= COLLECTION_SCROLL_BOUNDRY_MAX_Y )
				{
					Vector3 new_pos2 = TRANS_COLLECTIONS_MENU.localPosition;
					new_pos2.y = COLLECTION_SCROLL_BOUNDRY_MAX_Y;
					TRANS_COLLECTIONS_MENU.localPosition = new_pos2;
				}
				else
				{
					Vector3 new_pos3 = TRANS_COLLECTIONS_MENU.localPosition;
					new_pos3.y = new_y;
					TRANS_COLLECTIONS_MENU.localPosition = new_pos3;
				}
			}
			else if ( pos_y < COLLECTION_SCROLL_BOUNDRY_MIN_Y )
			{
				// Mirror case below the lower limit: from 0.5 with a 0.02 s frame the menu moves
				// to 0.55, and the last step snaps to 0.76.
				float new_y = pos_y + RETURN_SPEED * Time.deltaTime;
				if ( new_y >= COLLECTION_SCROLL_BOUNDRY_MIN_Y )
				{
					Vector3 new_pos2 = TRANS_COLLECTIONS_MENU.localPosition;
					new_pos2.y = COLLECTION_SCROLL_BOUNDRY_MIN_Y;
					TRANS_COLLECTIONS_MENU.localPosition = new_pos2;
				}
				else
				{
					Vector3 new_pos3 = TRANS_COLLECTIONS_MENU.localPosition;
					new_pos3.y = new_y;
					TRANS_COLLECTIONS_MENU.localPosition = new_pos3;
				}
			}
		}		
	}		
}
