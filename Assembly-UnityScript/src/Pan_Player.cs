/*
 * Tracks coins and prizes caught by the player's trigger, keeps the coin total and its saved
 * preference, and animates the floating on-screen messages. OnTriggerEnter sends each coin to XP,
 * special-coin effects, the combo counter and Add_Coin_To_Player, and sends trinkets to the prize
 * message and the collections manager. Update drives three animations each frame: the combo
 * message (settling the combo once coins stop arriving), the special-coin message, and the prize
 * message phases. Settled combos feed a bonus counter that, on reaching its requirement, drops a
 * special coin, a trinket or a silver coin, chosen by a saved three-step counter. Start_Pan_Player
 * must run before pickups, since it caches the text scale, the tutorial popup and the prize
 * message copy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[Serializable]
public class Pan_Player : MonoBehaviour {

	/// <summary>
	/// Shows GameState.player_coins; its starting x scale is cached in Start_Pan_Player and used as
	/// the base when longer totals are shrunk.
	/// </summary>
	public TextMesh TEXT_TOTAL_COINS;
	/// <summary>
	/// Seconds without a new coin after which Update settles the current combo through
	/// Apply_Coin_Bonus.
	/// </summary>
	private float MAX_DELAY_BETWEEN_COINS = 1.0f ;
	private float m_time_of_last_coin ;

	/// <summary>
	/// Coins caught in the current combo, capped at TRANS_BONUS_MESSAGES.Length; entry count-1 is
	/// the message on screen.
	/// </summary>
	private int m_coin_bonus_count ;
	/// <summary>
	/// One message per combo count; only the entry for the current count is visible, the others are
	/// parked at y = -50.
	/// </summary>
	public Transform[] TRANS_BONUS_MESSAGES ;
	public Transform TRANS_PRIZE_MESSAGE ;
			//Special Coin Messages
	public Transform TRANS_BLUE_COIN_MESSAGE ;
	public Transform TRANS_RED_COIN_MESSAGE ;
	public Transform TRANS_SILVER_COIN_MESSAGE ;
	public Transform TRANS_COIN_WALL_MESSAGE ;
	public Transform TRANS_BONUS_XP_MESSAGE ;
	public Transform TRANS_COIN_GIFT_MESSAGE ;
	public Transform TRANS_NINJA_COIN_MESSAGE ;
	public Transform TRANS_TRAP_COIN_MESSAGE ;
	
	public Transform TRANS_POPUPS;
	private bool m_floating_special_message_up ;
	/// <summary>
	/// Special message now on screen, or null when none; Display_Special_Message uses this to
	/// decide whether a new message takes over the old one's height.
	/// </summary>
	private Transform m_special_recieved_message_trans ;
	private float m_time_of_special_message_start ;
	/// <summary>
	/// Bonus and special messages appear at this local y and stop rising at the max; at
	/// BONUS_MESSAGE_SPEED 0.5 per second the 0.2 rise takes 0.4 seconds.
	/// </summary>
	private float BONUS_MSG_START_POS_Y = -0.3f ;
	private float BONUS_MSG_MAX_POS_Y = -0.1f ;
	private bool m_floating_bonus_message_up  ;

	/// <summary>
	/// Prize message phases run as float up, then wait, then float to button while shrinking;
	/// expanding runs alongside float up. Update tests float up, float to button and wait as one
	/// else-if chain, so only one movement phase acts per frame.
	/// </summary>
	private bool m_prize_message_floating_up ;
	private bool m_prize_waiting ;
	private bool m_prize_message_floating_to_button ;
	private bool m_prize_message_expanding ;
	private bool m_prize_message_shrinking ;
	private float MAX_PRIZE_SCALE_X = 0.9f ;
		
	public ParticleEmitter EMMITER_PRIZE_MESSAGE;

	/// <summary>
	/// Used only for shrinking: each frame removes deltaTime * 1.45 * 3 of the current scale, about
	/// 7.25% per frame at 60 fps.
	/// </summary>
	private float PRIZE_MSG_EXPAND_SPEED = 1.45f ;
	private float MIDSCREEN_PRIZE_MESSAGE_POS_Y = 0.18f ;	
	private float PRIZE_MESSAGE_SPEED = 0.9f ;
	/// <summary>
	/// Seconds the prize message holds at midscreen before moving on; Start_Pan_Player scales it by
	/// the game speed.
	/// </summary>
	private float PRIZE_WAIT_TIME =2.0f ;
	/// <summary>
	/// Horizontal local position that ends the float-to-button phase; with direction (1, 1) x and y
	/// change by the same amount each frame.
	/// </summary>
	private float PRIZE_FINAL_POS_X = 1.0f ;
	private float  m_prize_wait_start_time = 1.0f;
	private Vector2 DIRECTION_TO_PRIZE_BUTTON = new Vector2(1f, 1f ) ;
	/// <summary>
	/// Copy of the prize message taken in Start_Pan_Player; Update restores position, scale and
	/// rotation from it and uses its scale as the fully expanded size.
	/// </summary>
	private Transform ORIGINAL_XFORM_OF_PRIZE_MSG ;
	
	/// <summary>
	/// Seconds since expansion began; the scale reaches full size after 0.3 seconds, so at 0.15
	/// seconds it is half size.
	/// </summary>
	private float elapsed_time ;
	private float TOTAL_PRIZE_MSG_EXPAND_ANIMATION_TIME = 0.3f;

	private TutorialPopup tutorial_popup_script ;

	/// <summary>
	/// Set in Start_Pan_Player; totals of 3 digits use 0.8 times it and totals of 4 or more digits
	/// use 0.65 times it.
	/// </summary>
	private float m_coin_text_default_size ;
	private float m_coin_text_3_digit_multiplier = 0.8f ;
	private float m_coin_text_4_digit_multiplier = 0.65f;
	
	/// <summary>
	/// Stays 0 until the first prize of this game type spawns; read from and written to
	/// preferences, and selects the bonus requirement of 40 before and 83 after.
	/// </summary>
	private int m_got_prize_once ;
	/// <summary>
	/// Keeps more than one Check_Rules_And_Pop_Up loop from running at a time.
	/// </summary>
	private bool m_checking_rules ;
	
	/// <summary>
	/// Set once an out-of-coins interstitial has shown, so it shows at most once for this
	/// component.
	/// </summary>
	private bool m_showed_out_of_coins_interstitial ;

	private float BONUS_MESSAGE_SPEED = 0.5f;
	public ParticleEmitter EMITTER_PLUS_COIN_FX ;

	/// <summary>
	/// Seconds a special message stays up before Update parks it and clears the current message.
	/// </summary>
	private float m_sepcial_message_display_time = 3.0f ;

	/// <summary>
	/// Registers this instance so other scripts reach it through GameState.pan_player_script.
	/// </summary>
	public void Awake() {
		GameState.pan_player_script = this ;
	}

	public IEnumerator Start_Pan_Player () {
		
		// Cached before Display_Total_Coins, which scales the text relative to this value.
		m_coin_text_default_size = TEXT_TOTAL_COINS.transform.localScale.x;
		Display_Total_Coins();
		Set_Rendering();
		PRIZE_WAIT_TIME *= GameState.unpaused_game_speed;
		m_got_prize_once = sTools.Get_Pref( GameState.game_type + "_got_prize_once" , 0 ); 
		Set_Bonus_Count_Requirement();
		tutorial_popup_script = (TutorialPopup) gameObject.GetComponent(typeof(TutorialPopup));
		
		// After a 0.01 second wait the prize message is cloned, so the copy holds its transform as
		// it stands at that point.
		yield return new WaitForSeconds(0.01f);
		
		ORIGINAL_XFORM_OF_PRIZE_MSG = (Transform) Instantiate( TRANS_PRIZE_MESSAGE.transform , TRANS_PRIZE_MESSAGE.position , TRANS_PRIZE_MESSAGE.rotation) ;

	}
	
	public void Set_Rendering() {
		// A render queue of 10000 draws the coin texts after materials with lower queues, keeping
		// them over the play area.
		TEXT_TOTAL_COINS.renderer.material.renderQueue = 10000;
		TEXT_COIN_INCOME_POPUP.renderer.material.color = COLOR_BONUS_COINS;
		TEXT_COIN_INCOME_POPUP.renderer.material.renderQueue = 10000;
	}
	
	
	
	/// <summary>
	/// Bonus points gathered from settled combos; the table is indexed by combo count, so a combo
	/// of 3 adds 36 and counts above 6 are clamped to 81.
	/// </summary>
	private int m_bonus_count ;
	private int m_bonus_count_requirement = 85 ;
	private int[] a_bonus_increments = new int[] {
	 	0,11,23,36,50,65,81 	
	 	};
	/// <summary>
	/// Accumulates points; on reaching the requirement minus the collection modifier it resets to
	/// 0, dropping any overflow, and triggers one drop. Example: requirement 83, modifier 0, count
	/// 50 plus 36 gives 86, so the count becomes 0 and Determine_Bonus_Type runs.
	/// </summary>
	public void Increase_Bonus_Count( int amount ) {
		
		m_bonus_count += amount;
		
		if( m_bonus_count >= (m_bonus_count_requirement - CollectionBonus.Get_Current_Drop_Frequency_Modifier()) ) {
			m_bonus_count = 0;
		
			Determine_Bonus_Type () ;		
		}	

	}

   	/// <summary>
   	/// Acts only the first time per game type, because the flag is saved; it raises the bonus
   	/// requirement from 40 to 83.
   	/// </summary>
   	public void Spawned_First_Prize() {
		if( m_got_prize_once == 0 ) {
			m_got_prize_once = 1 ;
	    	PlayerPrefs.SetInt(GameState.game_type + "_got_prize_once", 1);
		
			Set_Bonus_Count_Requirement() ;
		}
	}
	
	public void Set_Bonus_Count_Requirement() {
		if( m_got_prize_once == 0 )
			m_bonus_count_requirement = 40 ;
		else
			m_bonus_count_requirement = 83 ;
	}
	

   	/// <summary>
   	/// Basic coins collected since the last read; static, so it is shared across instances until
   	/// get_collected_coins resets it.
   	/// </summary>
   	[NonSerialized] private static int m_collected_coins;
  
   
    [SerializeField]
    private GameObject StaticDragon;
    
	/// <summary>
	/// Objects with a Coin component are coins; other objects tagged "Trinket" are prizes. For a
	/// coin the effect coroutine starts first, then the combo, the +1 coin and the sound, and
	/// finally the coin is stopped and handed back to the spawner.
	/// </summary>
	public void OnTriggerEnter( Collider other_collider ){
		GameObject other_obj = other_collider.gameObject;
		Coin coin_script = (Coin) other_obj.GetComponent(typeof(Coin));
		if( coin_script) {
			
			// Type 0 is a basic coin and only it counts toward the collected total; special coins
			// run their effect and get type-based XP plus the collection XP bonus.
			if( coin_script.m_coin_type == 0 ) {
				GameState.progression_script.Add_XP(Progression.basic_coin_xp);
				m_collected_coins++;
			}else {
				StartCoroutine_Auto( Apply_Special_Coin_Effect( coin_script.m_coin_type ));
				if( coin_script.m_coin_type == GameState.Silver_Coin_Index)
					GameState.progression_script.Add_XP(Progression.silver_coin_xp);
				else
					GameState.progression_script.Add_XP(Progression.special_non_silver_coin_xp);
					
				GameState.progression_script.Add_XP( CollectionBonus.Get_Current_XP_Bonus_Value() );
			}
			
			// Every coin, basic or special, extends the combo and adds one coin; special effects
			// may add more through Apply_Special_Coin_Effect.
			Coin_Drop_Bonus(coin_script.m_coin_type);
			StartCoroutine_Auto( Add_Coin_To_Player(1, false));
			GameState.sound_script.play_collision_sfx("new_coin");
			other_obj.rigidbody.velocity = new Vector3(0f, 0f, 0f);
			GameState.spawner_script.Remove_Coin(other_obj);
			// Only special coins trigger the spawner's save of its special-coin state.
			if( coin_script.m_coin_type != 0 )
				GameState.spawner_script.Save_Special_Coins_In_Game();

		}
		else if ( other_obj.tag == "Trinket" ){
			
			//spawn a pop up saying that you got this prize
			if (other_obj.name == "Dragon_Dynamic(Clone)" || other_obj.name == "Dragon_Dynamic_Easy(Clone)"){
				
				// Dragon trinket clones activate the static dragon instead of the prize message;
				// they still go through Trinket_Recieved and XP below.
				if(!StaticDragon){
					Debug.Log("Static dragon not assigned.");
				}else{
					StaticDragon.active = true;
					if( StaticDragon.GetComponent(typeof(DragonStaticBehavior)) ){
						(StaticDragon.GetComponent(typeof(DragonStaticBehavior)) as DragonStaticBehavior).StartSpawn(true);
					}
				}
				
			}else if ( other_obj.name != "Subcollider"  ) {
				
				// Trinkets other than objects named "Subcollider" play the prize sound and restart
				// the prize message animation.
				GameState.sound_script.play_character_sfx("prize_recieved");
				Prize_Message_Start() ;
			}
			
			
			// Runs for every trinket-tagged object, including dragons and objects named
			// "Subcollider".
			StartCoroutine_Auto( GameState.collections_manager_script.Trinket_Recieved( other_obj ) );
			GameState.progression_script.Add_XP( Progression.prize_coin_xp + CollectionBonus.Get_Current_XP_Bonus_Value() );
		}
		
		
	}
	
	/// <summary>
	/// Running Pop_Up_Coin_Income coroutines; the text and particles clear only when the last
	/// finishes. Example: popups at 0 s and 2 s keep it visible until 5 s.
	/// </summary>
	private int pop_up_count ;
	
	public TextMesh TEXT_COIN_INCOME_POPUP;
	public Color COLOR_BONUS_COINS;
	
	public IEnumerator Pop_Up_Coin_Income(int amount) {

		pop_up_count += 1 ;
		TEXT_COIN_INCOME_POPUP.text = "+" + amount +" COINS!" ;
		EMITTER_PLUS_COIN_FX.emit = true;

		yield return new WaitForSeconds(3);
		pop_up_count -= 1 ;
		
		if( pop_up_count <= 0) {
			TEXT_COIN_INCOME_POPUP.text = string.Empty ;
			EMITTER_PLUS_COIN_FX.emit = false;
		}
	}
	
	/// <summary>
	/// Credits an outside amount to the last game played, "China" if none is stored: through
	/// Add_Coin_To_Player with an immediate save when that game is the loaded level, else straight
	/// into that game's saved total if one exists; otherwise nothing is added. The live balance is
	/// then reported either way.
	/// </summary>
	public void Add_Coin_To_Player_From_Tapjoy(int amount) {

		string last_game_played = PlayerPrefs.GetString("last_game_played", "China");
		
		if (last_game_played == Application.loadedLevelName){
			StartCoroutine_Auto( Add_Coin_To_Player( amount , true));
		}else if (PlayerPrefs.HasKey(last_game_played + "_total_coins")){
			int amt_coins = PlayerPrefs.GetInt(last_game_played + "_total_coins");
			amt_coins+= amount;
			PlayerPrefs.SetInt(last_game_played + "_total_coins", amt_coins);
		}
		MetricsJavascriptInformationConverter.set_coin_balance(GameState.player_coins);
	}
	
	private bool m_updating_coins_pref ;
	/// <summary>
	/// Adds amount, which may be negative, and refreshes the text; zero returns at once. With
	/// update_pref_now the total is saved immediately; otherwise the first caller waits 1.5 seconds
	/// and then saves the current total, so coins added by later callers in that window are saved
	/// with it.
	/// </summary>
	public IEnumerator Add_Coin_To_Player( int amount , bool update_pref_now ) {

		if( amount == 0 )
			yield break ;
	
		GameState.player_coins += amount ;

		Display_Total_Coins() ;
			
		// Any gain stops the coin shop sparkle effect.
		if( amount > 0 ){
			if(GameState.game_script.FX_COIN_SHOP_SPARKLE)
				GameState.game_script.FX_COIN_SHOP_SPARKLE.emit = false;
		}
		
		
		// Landing exactly on zero starts the out-of-coins check and scales the regen timer by 1.2;
		// any other total sets the scale back to 1.0.
		if( GameState.player_coins == 0  ) {
			StartCoroutine_Auto( Check_Rules_And_Pop_Up() );
			GameState.game_script.Scale_Regen_Timer(1.2f) ;
		}else
			GameState.game_script.Scale_Regen_Timer(1.0f) ;

		if( update_pref_now == true )
			PlayerPrefs.SetInt(GameState.game_type+"_total_coins", GameState.player_coins)  ;
		else {
			if( m_updating_coins_pref )
				yield break ;
				
			m_updating_coins_pref = true ;
				
			yield return new WaitForSeconds( 1.5f );
			
			m_updating_coins_pref = false ;
			
			PlayerPrefs.SetInt(GameState.game_type+"_total_coins", GameState.player_coins)  ;
		}
	}

	/// <summary>
	/// Polls once a second for up to 10 seconds and ends quietly if coins come back. Afterwards it
	/// still needs zero coins and a reachable network, then tries an interstitial at most once.
	/// </summary>
	public IEnumerator Check_Rules_And_Pop_Up() {
		
		if( m_checking_rules )
			yield break ;
			
		m_checking_rules = true ;
		
		GameObject UI_Camera_Obj = GameObject.Find ("UI Camera");
		
		int i = 0;
		while( i < 10 ) {
			yield return new WaitForSeconds(1.0f);
			if( GameState.player_coins > 0 ) {
				m_checking_rules = false ;
				yield break ;
			}
			if( UI_Camera_Obj ) {
				// Setting i to 10 makes the following i++ give 11, ending the loop without the
				// remaining waits.
				if( UI_Camera_Obj.transform.position.x != 0 )
					i = 10 ;
			}
			
		i++;
		}
		
		m_checking_rules = false ;

		if( GameState.player_coins > 0 )
			yield break ;
		
		if( Application.internetReachability == NetworkReachability.NotReachable )
			yield break ;


		if( !m_showed_out_of_coins_interstitial ) {
				if( AdSystem.show_interstitial("default") == true ) {
					
					m_showed_out_of_coins_interstitial = true ;
					StartCoroutine_Auto( GameState.game_script.InterstitialShown() );
				}
		}else
			Debug.Log("Already shown interstitial from zero coins");

	}

	/// <summary>
	/// Example with default scale 1: 250 coins gives 0.8, 1500 gives 0.65, and 50 or negative
	/// totals keep 1.
	/// </summary>
	public void Display_Total_Coins() {
		

		TEXT_TOTAL_COINS.text = GameState.player_coins.ToString() ;

		float size ;
		
		if( GameState.player_coins >= 1000 ) {
			size = m_coin_text_default_size * m_coin_text_4_digit_multiplier;
			TEXT_TOTAL_COINS.transform.localScale = new Vector3( size , size , size )  ;
		
		}else if( GameState.player_coins >= 100 ) {
			size = m_coin_text_default_size * m_coin_text_3_digit_multiplier;
			TEXT_TOTAL_COINS.transform.localScale = new Vector3( size , size , size )  ;
		}else
			TEXT_TOTAL_COINS.transform.localScale = new Vector3( m_coin_text_default_size , m_coin_text_default_size , m_coin_text_default_size )  ;
		
	}

	/// <summary>
	/// Records the time for the combo timeout; past the last message the count stays at the maximum
	/// and the display is left as is.
	/// </summary>
	public void Coin_Drop_Bonus( int coin_type ) {
		
		m_time_of_last_coin = Time.time ;
		
		m_coin_bonus_count ++ ;
		if( m_coin_bonus_count > TRANS_BONUS_MESSAGES.Length  )
			m_coin_bonus_count = TRANS_BONUS_MESSAGES.Length ;
		else
			Display_Coin_Bonus ( m_coin_bonus_count , coin_type );
	}
	
	/// <summary>
	/// Count 1 places the first message at the start height and floats it, unless a special coin
	/// started the combo, in which case it sits 0.2 lower and does not rise. Higher counts put the
	/// new message at the previous one's current height and park the previous one at -50, so it
	/// appears to swap in place and keep rising.
	/// </summary>
	public void Display_Coin_Bonus( int count , int coin_type  ) {

		// Needs tutorial_popup_script, which Start_Pan_Player looks up.
		tutorial_popup_script.Check_Tutorial( count , 0 );
	
		if( count >= 1 ) {
			m_floating_bonus_message_up = true ;
		
			if( count == 1)
			{
				Vector3 message_position = TRANS_BONUS_MESSAGES[ count -1 ].localPosition;
				message_position.y = BONUS_MSG_START_POS_Y;
				TRANS_BONUS_MESSAGES[count - 1].localPosition = message_position;
				
				if( coin_type > 0 ) {
					m_floating_bonus_message_up  = false ;
					
					message_position = TRANS_BONUS_MESSAGES[ count -1 ].localPosition;
					message_position.y = TRANS_BONUS_MESSAGES[ count -1 ].localPosition.y - 0.2f;
					TRANS_BONUS_MESSAGES[count - 1].localPosition = message_position;
				}
				
			} else {
				Vector3 message_position = TRANS_BONUS_MESSAGES[ count - 1 ].localPosition;
				message_position.y = TRANS_BONUS_MESSAGES[ count -2 ].localPosition.y;
				TRANS_BONUS_MESSAGES[count - 1].localPosition = message_position;
					
				Vector3 previous_message_position = TRANS_BONUS_MESSAGES[count - 2].localPosition;
				previous_message_position.y = -50;
				TRANS_BONUS_MESSAGES[count - 2].localPosition = previous_message_position;
			}

		}
	}
	
	public void Show_Bonus_Coins_Popup() {
		Display_Special_Message( TRANS_SILVER_COIN_MESSAGE ) ;
	}
	
	/// <summary>
	/// A new message takes over the current one's height and parks the old one at y = 50; with none
	/// showing it starts at BONUS_MSG_START_POS_Y. The display timer restarts, so each message
	/// lasts the full time from when it is shown.
	/// </summary>
	public void Display_Special_Message( Transform transform_to_display ) {
		
		if( m_special_recieved_message_trans ) {
			
			Vector3 display_position = transform_to_display.localPosition;
			display_position.y = m_special_recieved_message_trans.localPosition.y;
			transform_to_display.localPosition = display_position;
			
			Vector3 previous_position = m_special_recieved_message_trans.localPosition;
			previous_position.y = 50;
			m_special_recieved_message_trans.localPosition = previous_position;
		
		}else{

			Vector3 display_position = transform_to_display.localPosition;
			display_position.y = BONUS_MSG_START_POS_Y;
			transform_to_display.localPosition = display_position;
		}
		
		m_special_recieved_message_trans = transform_to_display ;

		m_floating_special_message_up = true ;

		m_time_of_special_message_start = Time.time ;
	}
	
	public void Apply_Coin_Bonus( int count ) {

		// Clamps into 0..6 so the table lookup stays in range.
		count = Mathf.Clamp( count , 0 ,  a_bonus_increments.Length - 1) ;
		
		Increase_Bonus_Count( a_bonus_increments[count]  );
		
		// Combos of 4 or more also turn a random coin into a silver coin.
		if( count > 3 )
			GameState.spawner_script.Convert_Random_Coin_To_Specific_Special( GameState.Silver_Coin_Index , true ) ;
			
	}
	
	private int MAX_TRINKETS_IN_PLAY = 2 ;
	private int MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY = 4 ;

	private int TRINKET_DROP_FREQUENCY = 3 ;
	
	/// <summary>
	/// Counts special coins in play that are neither silver nor ninja, and red ones. The saved
	/// counter defaults to 2 and cycles 0, 1, 2; value 2 is the trinket slot. Counter not 2 and
	/// fewer than 4 such coins gives a special coin; counter 2 and fewer than 2 trinkets gives a
	/// trinket; anything else gives silver. Example: counter 2 with 2 trinkets in play gives silver
	/// and the counter wraps to 0.
	/// </summary>
	public void Determine_Bonus_Type (  ) {
		
		bool are_less_than_max_trinkets_in_play = GameState.collections_manager_script.a_obj_trinkets_in_play_area.length < MAX_TRINKETS_IN_PLAY;
		
		int non_silver_non_ninja = 0;
		int red_coin_count = 0 ;
		
		foreach( GameObject special_coin in GameState.spawner_script.m_special_coins_in_game ) {
			Coin coin_script =(Coin) special_coin.GetComponent(typeof(Coin)) ;
			
			if( coin_script.Is_Silver_Coin() == false  && coin_script.Is_Ninja_Coin() == false )
				non_silver_non_ninja++;
			
			if( coin_script.Is_Red_Coin() == true  )
				red_coin_count ++ ;
		}
		
		bool are_less_than_max_non_special_silver_coins_in_play = non_silver_non_ninja < MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY;

		int drop_counter = sTools.Get_Pref( GameState.game_type + "_special_drop_counter" , 2 );
		
		if( are_less_than_max_non_special_silver_coins_in_play == true  && drop_counter != TRINKET_DROP_FREQUENCY - 1 ) {
			int amt_of_coins = GameState.spawner_script.Get_Total_Coins() ;
			
			// Type 2 is the type Apply_Special_Coin_Effect handles with the red bonus and message;
			// it is forced only with more than 60 coins and no red coin in play.
			if( amt_of_coins > 60 && red_coin_count <= 0 )
				GameState.spawner_script.Convert_Random_Coin_To_Specific_Special( 2 ,true  ) ;
			else
				GameState.spawner_script.Convert_Random_Coin_To_Random_Special() ;
									
			drop_counter ++ ;

		}else if( are_less_than_max_trinkets_in_play == true && drop_counter == TRINKET_DROP_FREQUENCY - 1 ) {	
			GameState.collections_manager_script.Spawn_Random_Trinket();
			drop_counter ++ ;

		}else{
			GameState.spawner_script.Convert_Random_Coin_To_Specific_Special( GameState.Silver_Coin_Index , true ) ;
			drop_counter ++ ;
		}
		
		drop_counter %= TRINKET_DROP_FREQUENCY;
		PlayerPrefs.SetInt(GameState.game_type + "_special_drop_counter"  , drop_counter) ;

	}

	/// <summary>
	/// Each type runs its effect, shows its message and sets bonus coins from the collection bonus
	/// plus a flat amount for some types; a positive total goes through Add_Coin_To_Player with the
	/// delayed save. Types 7 to 11 also add 15, 30, 50, 75 and 100 XP, and other types give no
	/// coins.
	/// </summary>
	public IEnumerator Apply_Special_Coin_Effect( int coin_type ) {

		int coin_income_increase = 0 ;
		if( coin_type == 1) {//blue 
			coin_income_increase +=  CollectionBonus.Get_Current_Special_Coin_Value_Bonus("blue");

			GameState.game_script.Coin_Shower() ;
			Display_Special_Message( TRANS_BLUE_COIN_MESSAGE ) ;

		}else if( coin_type == 2) {//jackpot
			coin_income_increase +=  CollectionBonus.Get_Current_Special_Coin_Value_Bonus("red");

			StartCoroutine_Auto(GameState.game_script.Drop_Giant_Coin() ) ;
			Display_Special_Message( TRANS_RED_COIN_MESSAGE ) ;

		}else if( coin_type == 3) {//propeller coin
			coin_income_increase +=  CollectionBonus.Get_Current_Special_Coin_Value_Bonus("lightblue");

			GameState.game_script.Fill_Holes_Start() ;
			Display_Special_Message( TRANS_COIN_WALL_MESSAGE ) ;
	
		}else if( coin_type == GameState.Silver_Coin_Index) {//silver coin
			coin_income_increase += CollectionBonus.Get_Current_Special_Coin_Value_Bonus("silver");
			coin_income_increase ++ ;
			
			GameState.sound_script.play_menu_sfx("sell");
			Show_Bonus_Coins_Popup();
			
		}else if( coin_type == 5) {//coin gift
			coin_income_increase += CollectionBonus.Get_Current_Special_Coin_Value_Bonus("gift");
		
			GameState.sound_script.play_menu_sfx("coin_gift");
			GameState.spawner_script.Coin_Gift() ;
			Display_Special_Message( TRANS_COIN_GIFT_MESSAGE ) ;

		}else if( coin_type == 6) {//gold coin
			coin_income_increase += CollectionBonus.Get_Current_Special_Coin_Value_Bonus("gc");
			
			coin_income_increase ++ ;
			
		} else if( coin_type == 7) { // xp boost
			coin_income_increase += CollectionBonus.Get_Current_Special_Coin_Value_Bonus("xp");
			
			GameState.sound_script.play_menu_sfx("sell");
			
			Display_Special_Message(TRANS_BONUS_XP_MESSAGE);
			
			GameState.progression_script.Add_XP( 15);
				coin_income_increase ++ ;
			
		} else if( coin_type == 8) { // xp boost
			coin_income_increase += CollectionBonus.Get_Current_Special_Coin_Value_Bonus("xp");
			GameState.sound_script.play_menu_sfx("sell");
			
			Display_Special_Message( TRANS_BONUS_XP_MESSAGE ) ;
			
			GameState.progression_script.Add_XP( 30);
			coin_income_increase ++ ;
			
		} else if( coin_type == 9) { // xp boost
			coin_income_increase += CollectionBonus.Get_Current_Special_Coin_Value_Bonus("xp");
			GameState.sound_script.play_menu_sfx("sell");
			
			Display_Special_Message( TRANS_BONUS_XP_MESSAGE ) ;
			
			GameState.progression_script.Add_XP( 50);
			coin_income_increase ++ ;
			
		} else if( coin_type == 10) { // xp boost
			coin_income_increase += CollectionBonus.Get_Current_Special_Coin_Value_Bonus("xp");
			GameState.sound_script.play_menu_sfx("sell");
		
			Display_Special_Message(TRANS_BONUS_XP_MESSAGE);
			
			GameState.progression_script.Add_XP( 75);
			coin_income_increase ++ ;
		
		} else if( coin_type == 11) { // xp boost	
			coin_income_increase += CollectionBonus.Get_Current_Special_Coin_Value_Bonus("xp");
			GameState.sound_script.play_menu_sfx("sell");
		
			Display_Special_Message(TRANS_BONUS_XP_MESSAGE);
			
			GameState.progression_script.Add_XP( 100);
			coin_income_increase ++ ;
		
		}else if( coin_type == 12) { // giant gold coin
			coin_income_increase += CollectionBonus.Get_Current_Special_Coin_Value_Bonus("giant");
			// Giant coins add a flat 4 on top of the collection bonus, besides the 1 every coin
			// gets on pickup.
			coin_income_increase +=4;
			
			GameState.sound_script.play_menu_sfx("sell");
			
			Show_Bonus_Coins_Popup() ;
		}else if( coin_type == 13) { // ninja coin
			Display_Special_Message(TRANS_NINJA_COIN_MESSAGE);

			// Ninja coins add no coins; after the message they wait 0.25 seconds before a new
			// ninja coin spawns.
			yield return new WaitForSeconds(0.25f);
			GameState.spawner_script.SpawnNinjaCoin();
		}else if( coin_type == 14) { // trap door coin
			
			coin_income_increase +=CollectionBonus.Get_Current_Special_Coin_Value_Bonus("trapdoor");
			coin_income_increase ++ ;
			GameState.sound_script.play_menu_sfx("sell");
			Display_Special_Message( TRANS_TRAP_COIN_MESSAGE ) ;
			GameState.game_script.activate_trap_door();
		} else
			coin_income_increase = 0 ;

		if( coin_income_increase > 0 )
			StartCoroutine_Auto( Add_Coin_To_Player( coin_income_increase , false ) )  ;

	}


	/// <summary>
	/// Resets every phase to float up plus expand and restarts expansion from zero scale; the
	/// message is placed one unit in front of TRANS_POPUPS when that is set.
	/// </summary>
	public void Prize_Message_Start(){
		m_prize_message_floating_up = true ;
		m_prize_message_expanding = true ;
		m_prize_message_floating_to_button = false ;
		m_prize_message_shrinking = false ;
		m_prize_waiting = false ;
		
		EMMITER_PRIZE_MESSAGE.emit = true;
		
		// set default position and scale
		if(TRANS_POPUPS){
			TRANS_PRIZE_MESSAGE.position = TRANS_POPUPS.transform.position + TRANS_POPUPS.transform.forward;
		}
		TRANS_PRIZE_MESSAGE.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		elapsed_time = 0f;

	}
	
	public void Update() {


		// Floats the newest combo message up to the max height, and settles the combo once more
		// than a second passes without a coin.
		if( m_coin_bonus_count > 0 ) {
			Transform message_trans = TRANS_BONUS_MESSAGES[m_coin_bonus_count - 1];

			if( m_floating_bonus_message_up ) {
									
				float delta_pos = Time.deltaTime * BONUS_MESSAGE_SPEED;
				
				float ny = message_trans.localPosition.y + delta_pos ;
			
				if( ny >= BONUS_MSG_MAX_POS_Y ){
					Vector3 message_position = message_trans.localPosition;
					message_position.y = BONUS_MSG_MAX_POS_Y;
					message_trans.localPosition = message_position;
					
					
				}else {
					
					Vector3 message_position = message_trans.localPosition;
					message_position.y = ny;
					message_trans.localPosition = message_position;
					
				}
			}
				
			// The bonus is applied once, with the final count, and then the message is parked and
			// the combo reset.
			if( (Time.time - m_time_of_last_coin) > MAX_DELAY_BETWEEN_COINS ) {

				Apply_Coin_Bonus( m_coin_bonus_count )  ;
				
				Vector3 message_position = message_trans.localPosition;
				message_position.y = -50;
				message_trans.localPosition = message_position;
				m_coin_bonus_count = 0;
				m_floating_bonus_message_up  = false;
			}
		}
		
		
		Transform special_message_trans = m_special_recieved_message_trans ;
		if( m_floating_special_message_up ) {
									
				float delta_pos = Time.deltaTime * BONUS_MESSAGE_SPEED;
				
				float ny = special_message_trans.localPosition.y + delta_pos ;
			
				if( ny >= BONUS_MSG_MAX_POS_Y ){
					Vector3 message_position = special_message_trans.localPosition;
					message_position.y = BONUS_MSG_MAX_POS_Y;
					special_message_trans.localPosition = message_position;
				}else {
					
					Vector3 message_position = special_message_trans.localPosition;
					message_position.y = ny;
					special_message_trans.localPosition = message_position;
					
				}
		}
		
		// After the display time the message is parked and cleared, so the next special message
		// starts at the start height.
		if( m_floating_special_message_up  ) {
	
			if( (Time.time - m_time_of_special_message_start) > m_sepcial_message_display_time ) {
				
				Vector3 message_position = special_message_trans.localPosition;
				message_position.y = -50;
				special_message_trans.localPosition = message_position;
				m_floating_special_message_up  = false;
				
				m_special_recieved_message_trans = null ;
			}
		}

		if( m_prize_message_floating_up  ) {
			
			float delta_pos = Time.deltaTime * PRIZE_MESSAGE_SPEED;
			
			float ny = TRANS_PRIZE_MESSAGE.localPosition.y + delta_pos ;
			
			if( ny >= MIDSCREEN_PRIZE_MESSAGE_POS_Y ){
				Vector3 prize_position = TRANS_PRIZE_MESSAGE.localPosition;
				prize_position.y = MIDSCREEN_PRIZE_MESSAGE_POS_Y;
				TRANS_PRIZE_MESSAGE.localPosition = prize_position;
				// Reaching midscreen starts the wait clock and switches to the waiting phase.
				m_prize_wait_start_time = Time.time ;
				m_prize_message_floating_up = false  ;
				m_prize_waiting = true ;
			}else {
				Vector3 prize_position = TRANS_PRIZE_MESSAGE.localPosition;
				prize_position.y = ny;
				TRANS_PRIZE_MESSAGE.localPosition = prize_position;
			}
			
			
		}else if( m_prize_message_floating_to_button  ) {
			
			float delta_pos = Time.deltaTime * PRIZE_MESSAGE_SPEED;
			
			float nx = TRANS_PRIZE_MESSAGE.localPosition.x + delta_pos * DIRECTION_TO_PRIZE_BUTTON.x ;
			float ny = TRANS_PRIZE_MESSAGE.localPosition.y + delta_pos * DIRECTION_TO_PRIZE_BUTTON.y ;
			
			// Once x passes the end position the message snaps back to the saved transform at full
			// scale and ends shrinking; it stays there until the next Prize_Message_Start.
			if( nx >= PRIZE_FINAL_POS_X ){
				TRANS_PRIZE_MESSAGE.transform.position = ORIGINAL_XFORM_OF_PRIZE_MSG.position ;
				TRANS_PRIZE_MESSAGE.transform.localScale = ORIGINAL_XFORM_OF_PRIZE_MSG.localScale ;
				TRANS_PRIZE_MESSAGE.transform.rotation = ORIGINAL_XFORM_OF_PRIZE_MSG.rotation ;

			
				m_prize_message_floating_to_button = false ;
				m_prize_message_shrinking = false ;

			}else {
				Vector3 prize_position = TRANS_PRIZE_MESSAGE.localPosition;
				prize_position.x = nx;
				TRANS_PRIZE_MESSAGE.localPosition = prize_position;
				
				prize_position = TRANS_PRIZE_MESSAGE.localPosition;
				prize_position.y = ny;
				TRANS_PRIZE_MESSAGE.localPosition = prize_position;
			}
			
		}else if( m_prize_waiting ) {
			
			if( (Time.time - m_prize_wait_start_time) > PRIZE_WAIT_TIME ) {
				m_prize_message_floating_to_button = true ;
				m_prize_message_shrinking = true ;
				m_prize_waiting = false ;
				
				EMMITER_PRIZE_MESSAGE.emit = false;
			}
		}

		// Expansion is linear in time and lands exactly on the saved scale when finished.
		if( m_prize_message_expanding ) {
			
			elapsed_time += Time.deltaTime ;
			float personal_scale = (elapsed_time / TOTAL_PRIZE_MSG_EXPAND_ANIMATION_TIME);
			
			if( personal_scale > 1.0f ) {
				TRANS_PRIZE_MESSAGE.localScale = ORIGINAL_XFORM_OF_PRIZE_MSG.localScale ;
				m_prize_message_expanding  = false;
			}else
				TRANS_PRIZE_MESSAGE.localScale = ORIGINAL_XFORM_OF_PRIZE_MSG.localScale * personal_scale ;
			
		}else if( m_prize_message_shrinking ) {
			
			// Shrinking removes a fraction of the current scale each frame, so it never reaches
			// zero; the snap back at the end position ends it.
			float personal_scale = Time.deltaTime * PRIZE_MSG_EXPAND_SPEED * 3.0f;

			TRANS_PRIZE_MESSAGE.localScale = TRANS_PRIZE_MESSAGE.localScale - TRANS_PRIZE_MESSAGE.localScale * personal_scale ;
		}
	}

	/// <summary>
	/// Saves zero at once but leaves the text and the out-of-coins check untouched.
	/// </summary>
	public void SetCoinsToZero()
	{
		// don't award any coins.
		GameState.player_coins = 0 ;
		PlayerPrefs.SetInt(GameState.game_type+"_total_coins", GameState.player_coins) ;
	}

	/// <summary>
	/// Returns the basic coins collected and resets the count, so each coin is reported once.
	/// </summary>
	public static int get_collected_coins() {
		int collected_coins = m_collected_coins ;
		m_collected_coins = 0 ;
		return collected_coins ;
	}
	
	public void Main () {
	}
}
