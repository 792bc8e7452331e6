/*
 * Shows a screen that reports coins regenerated while the player was offline, along with the
 * current regeneration rules. Start_Welcome_Screen works out the offline gain and shows it,
 * credits it through the player script, stamps the logoff time, starts the offline regeneration
 * coroutine and fills in the rate texts. Show_Welcome_Screen only redisplays a gain it is given
 * and credits nothing. Update turns touches into press, hold and release events; Button_Up runs
 * only when a touch is released on the same object it began on. Awake stores the instance in
 * GameState.welcome_screen_script.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class WelcomeScreen : MonoBehaviour
{
	public Texture TEXTURE_COINS_GAINED_CHARACTER;
	public Texture TEXTURE_NO_COINS_CHARACTER;
	public Material MAT_CHARACTER;
	public GameObject OBJ_B_CONTINUE;
	public GameObject OBJ_T_WELCOME;
	public GameObject OBJ_T_REGEN_RATES_TITLE;
	public TextMesh TEXT_COINS_GAINED;
	public TextMesh TEXT_OFFLINE_RATE;
	public TextMesh TEXT_OFFLINE_RATE_NUM;
	public TextMesh TEXT_ONLINE_RATE;
	public TextMesh TEXT_ONLINE_RATE_NUM;
	public TextMesh TEXT_REGEN_LIMIT;
	public TextMesh TEXT_REGEN_LIMIT_NUM;
	public GameObject OBJ_B_WHY;
	public ArrowPrompt S_PROMPT_WHY;
	/// <summary>
	/// Button_Cancel sets this and Button_Down clears it; Update reads it while a touch is held so
	/// that a drag off the pressed object cancels only once.
	/// </summary>
	bool m_original_button_cancelled = false;
	/// <summary>
	/// The object hit when the current touch began, or null if it began on nothing.
	/// </summary>
	GameObject m_down_button;
	Color m_original_button_color;
	Color DOWN_COLOR = Color.white;
	[System.NonSerialized]
	public bool regen_coins_added = false;
	/// <summary>
	/// Keeps a second tap during the four seconds from starting another prompt alongside the first.
	/// </summary>
	bool m_why_prompt_is_up = false;
	public WelcomeScreen () {}
	public virtual void  Awake (){ GameState.welcome_screen_script = this; }
	public virtual void  Start_Welcome_Screen (){
		Set_Rendering();
		Calculate_Coins_Gained();
		// Runs after Calculate_Coins_Gained has credited the gain and stamped the logoff time.
		// This component owns the coroutine, so it stops if this GameObject is deactivated or
		// destroyed.
		StartCoroutine(GameState.ingameui_script.Offline_Multasking_Coin_Regeneration());
		Income_Rules_Message();
		this.enabled = true;
	}
	
	public virtual void  Show_Welcome_Screen ( int coins_gained  ){
		this.enabled = true;
		Income_Rules_Message();
		Display_Coins_Gained_Message(coins_gained);
		MetricsJavascriptInformationConverter.advance_state(Application.loadedLevelName + ":" + "WelcomeScreen");
		GameState.ingameui_script.Reset_Camera_To_Menu();
	}
	
	public virtual IEnumerator  Why_Not_Prompt (){
		if(m_why_prompt_is_up)
		yield break;
		m_why_prompt_is_up = true;
		S_PROMPT_WHY.Display(false);
		yield return 	new WaitForSeconds(4);
		m_why_prompt_is_up = false;
		// After four seconds, the prompt's whole hierarchy is deactivated.
		S_PROMPT_WHY.gameObject.SetActiveRecursively(false);
	}
	
	public virtual void  Display_Coins_Gained_Message ( int coins_gained  ){
		// At or over the limit, the gain is never shown. For example, with a limit of 50 and 50
		// coins, the limit message and the no-coins picture appear even if coins_gained is 20.
		if(GameState.player_coins >= GameState.Get_Coin_Regen_Limit()){
			TEXT_COINS_GAINED.text = "You already have\nmore Coins than the\nCoin Regeneration\nLimit.";
			MAT_CHARACTER.mainTexture = TEXTURE_NO_COINS_CHARACTER;
		}
		else{
			if(coins_gained > 0)
				MAT_CHARACTER.mainTexture = TEXTURE_COINS_GAINED_CHARACTER;
			else MAT_CHARACTER.mainTexture = TEXTURE_NO_COINS_CHARACTER;
			// Only exactly 1 takes the singular; 0 and negative values read "Coins".
			if(coins_gained == 1)
				TEXT_COINS_GAINED.text = ("While offline, you\ngained " + coins_gained + " Coin.");
			else
				TEXT_COINS_GAINED.text = ("While offline, you\ngained " + coins_gained + " Coins.");
		}
	}
	
	public virtual void  Set_Rendering (){
		// A high render queue draws these materials late, over the rest of the scene.
		MAT_CHARACTER.renderQueue = 10000;
		// Colours change only for these two game types; any other type keeps the material's own
		// colour.
		if(GameState.game_type == "China")
			OBJ_T_WELCOME.renderer.material.color = new Color(1.0f,0.9f,0.45f);
		else if(GameState.game_type == "Japan")
			OBJ_T_WELCOME.renderer.material.color = new Color(0.1f,0.0f,0.2f);
		OBJ_T_WELCOME.renderer.material.renderQueue = 10000;
		OBJ_B_CONTINUE.renderer.material.renderQueue = 10000;
		if(GameState.game_type == "China")
			TEXT_COINS_GAINED.renderer.material.color = new Color(0.4f,0.35f,0.1f);
		else if(GameState.game_type == "Japan")
			TEXT_COINS_GAINED.renderer.material.color = new Color(0.6f,0.3f,0.5f);
		TEXT_COINS_GAINED.renderer.material.renderQueue = 10000;
		if(GameState.game_type == "China")
			OBJ_T_REGEN_RATES_TITLE.renderer.material.color = new Color(0.25f,0.3f,0.0f);
		else if(GameState.game_type == "Japan")
			OBJ_T_REGEN_RATES_TITLE.renderer.material.color = new Color(0.4f,0.35f,0.65f);
		OBJ_T_REGEN_RATES_TITLE.renderer.material.renderQueue = 10000;
		TEXT_OFFLINE_RATE.renderer.material.renderQueue = 10000;
		TEXT_OFFLINE_RATE_NUM.renderer.material.renderQueue = 10000;
		TEXT_ONLINE_RATE.renderer.material.renderQueue = 10000;
		TEXT_ONLINE_RATE_NUM.renderer.material.renderQueue = 10000;
		TEXT_REGEN_LIMIT.renderer.material.renderQueue = 10000;
		TEXT_REGEN_LIMIT_NUM.renderer.material.renderQueue = 10000;
	}
	
	public virtual void  Calculate_Coins_Gained (){
		int coins_gained = GameState.CalculateCoinsGainedFromRegenRate();
		Display_Coins_Gained_Message(coins_gained);
		// The amount credited is the same one that was just displayed; the logoff time is stamped
		// only after the credit coroutine has started.
		StartCoroutine(GameState.pan_player_script.Add_Coin_To_Player(coins_gained, true));
		GameState.time_script.Set_Logoff_Date_And_Time();
		regen_coins_added = true;
	}
	
	public virtual void  Income_Rules_Message (){
		TEXT_OFFLINE_RATE.text = "While Offline : ";
		// A rate of 1 reads "minute"; any other value reads "minutes".
		TEXT_OFFLINE_RATE_NUM.text = (CollectionBonus.Get_Offline_Coin_Regen_Rate() + ((CollectionBonus.Get_Offline_Coin_Regen_Rate() != 1 ) ? " minutes." : " minute." ));
		TEXT_ONLINE_RATE.text = "While Playing : ";
		TEXT_ONLINE_RATE_NUM.text = (CollectionBonus.Get_Online_Coin_Regen_Rate() + " seconds");
		// The word "UNLIMITED" appears only for the China game type. Otherwise the numeric limit
		// is shown, even when regeneration is unlimited.
		if(GameState.game_type == "China" && GameState.is_regen_unlimited()){
			TEXT_REGEN_LIMIT.characterSize = 0.9f;
			TEXT_REGEN_LIMIT_NUM.characterSize = 0.9f;
			TEXT_REGEN_LIMIT.text = "Coin Regen Limit : ";
			TEXT_REGEN_LIMIT_NUM.text = "UNLIMITED";
		}
		else{
			TEXT_REGEN_LIMIT.text = "Coin Regen Limit : ";
			TEXT_REGEN_LIMIT_NUM.text = (GameState.Get_Coin_Regen_Limit() + " Coins");
		}
	}
	
	public virtual void  Update (){
		if(InputTools.Get_Touch_Count() > 0){
			Touch touch = default(Touch);
			if(!GameState.testing_in_editor){
				touch = Input.GetTouch(0);
			}
			if(InputTools.Phase_is_Began(touch)){
				if(InputTools.Raycast_Hit_Something(touch)){
					m_down_button = InputTools.hit_object;
					Button_Down(InputTools.hit_object);
				}
				else m_down_button = null;
			}
			else if(InputTools.Phase_is_Ended(touch)){
				// A release over nothing does nothing. A release over a different object cancels
				// the one first pressed.
				if(InputTools.Raycast_Hit_Something(touch)){
					Button_Down(InputTools.hit_object);
					if(InputTools.hit_object == m_down_button)
						Button_Up(InputTools.hit_object);
					else Button_Cancel(m_down_button);
				}
			}
			//Method for checking the button while it is being held.
			else {
				// Sliding off the pressed object cancels it once. Sliding back onto it calls
				// Button_Down again, which clears the cancelled flag.
				if(InputTools.Raycast_Hit_Something(touch)){
					Button_Down(InputTools.hit_object);
					if(InputTools.hit_object != m_down_button){
						if(!m_original_button_cancelled)
							Button_Cancel(m_down_button);
					}
					else if(m_original_button_cancelled){
						Button_Down(InputTools.hit_object);
					}
				}
			}
		}
	}
	
	public virtual void  Button_Down ( GameObject touched_object  ){
		m_original_button_cancelled = false;
	}
	
	public virtual void  Button_Up ( GameObject touched_object  ){
		// The pressed state is cleared before the button's action runs.
		Button_Cancel(touched_object);
		if(touched_object == OBJ_B_CONTINUE){
			GameState.ingameui_script.Reset_Camera_To_Machine();
			GameState.ingameui_script.Check_Liked_On_Facebook();
		}
		else if(touched_object == OBJ_B_WHY)
			StartCoroutine(Why_Not_Prompt());
	}
	
	public virtual void  Button_Cancel ( GameObject touched_object  ){
		m_original_button_cancelled = true;
	}
	
	public virtual void  Main (){}
}
