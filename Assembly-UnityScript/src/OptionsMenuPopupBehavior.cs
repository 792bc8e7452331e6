/// <summary>
/// Each frame, this popup reads the first touch and, when that touch has just begun on an object,
/// runs the action for the button it hit. The menu and quit buttons both save coins, may show an
/// interstitial ad, set the persistent selection to "GameSelection" and load the "Loading" scene.
/// The sound button flips GameState.sound_is_on, the audio and the "sound_onoff" pref, then redraws
/// the ON/OFF visuals. ActivatePopup shows or hides the whole popup, with a debounce.
/// </summary>
[System.Serializable]
public class OptionsMenuPopupBehavior : UnityEngine.MonoBehaviour {
		public UnityEngine.GameObject buttonChangeGameMenu;
	public UnityEngine.GameObject buttonChangeGameQuit;
	public UnityEngine.GameObject buttonSoundOnOff;
	
	public UnityEngine.GameObject	BUTTON_ON;
	public UnityEngine.GameObject	BUTTON_OFF;
	
	public UnityEngine.TextMesh		TEXT_BUTTON_ON_OFF;
			
	private int button_state;
	private UnityEngine.GameObject last_button_touched;
	private PersistentGameSelected persistentGameSelected;
	private float timeSinceLastActivateClick = 0;
	private float DEBOUNCE_BUTTON_PRESS_DELTA = .25f;
	
	public virtual void Start () {	
		UnityEngine.GameObject persistentObj = UnityEngine.GameObject.Find("PersistentGameSelected(Clone)");
		if (persistentObj) {
			persistentGameSelected = (PersistentGameSelected)persistentObj.GetComponent("PersistentGameSelected");
		} else {			
			UnityEngine.Debug.Log("Couldn't locate PersistentGameSelected");
		}
		SetButtonImage();
	}
	
	public virtual void ActivatePopup (bool fFlag) {
		// Accepted calls must be at least 0.25 s apart: after one at 10.0 s, a call at 10.2 s is
		// ignored and one at 10.3 s goes through.
		float timeDelta = UnityEngine.Mathf.Abs( timeSinceLastActivateClick - UnityEngine.Time.time );
		if (timeDelta < DEBOUNCE_BUTTON_PRESS_DELTA) {
			return;
		}
		
		timeSinceLastActivateClick = UnityEngine.Time.time;				
		this.gameObject.SetActiveRecursively(fFlag);		
	}
	
	public virtual void Update () {
		CheckForButtonPresses();
	}
	
	private void DoButtonAction () {
		// button_state is 1 only on the frame a touch began on a hit object, so each press runs
		// its action once.
		if (button_state == 0) {
			return;
		}
		if (last_button_touched == buttonChangeGameMenu) {
			DoChangeGameButtonAction();
		}
		if( last_button_touched == buttonChangeGameQuit ) {
			DoChangeGameButtonAction();
		} else if (last_button_touched == buttonSoundOnOff) {
			ToggleSoundOnOff();
		}
	}
	
	private void DoChangeGameButtonAction () {
		// Coins are written under the game-type key before LoadLevel unloads this scene.
		GameState.spawner_script.Save_All_Coins();	
		CollectionBonus.On_Change_Game_Button();
		UnityEngine.PlayerPrefs.SetInt((GameState.game_type + "_total_coins"), GameState.player_coins);
		
		// only show interstitials if we didnt show one recently.
		if (!GameState.recent_interstitial) {
			AdSystem.show_interstitial("default");
		}

		if( persistentGameSelected ) {
			persistentGameSelected.game_selected = "GameSelection";
		}
		
		SceneUnloadNotifier.on_scene_unload();
		
		UnityEngine.Application.LoadLevel("Loading");

		AdSystem.hide_banner();
	}
	
	private void ToggleSoundOnOff () {	
		if( GameState.sound_is_on == 1 ) {
			GameState.sound_is_on = 0;
			GameState.sound_script.disable_audio();
			UnityEngine.PlayerPrefs.SetInt("sound_onoff",0);
			SetButtonImage();
		} else {
			GameState.sound_is_on = 1;
			GameState.sound_script.enable_audio();
			UnityEngine.PlayerPrefs.SetInt("sound_onoff",1);
			SetButtonImage();
		}
	}
	
	private void SetButtonImage () {
		// Any nonzero value counts as on, though ToggleSoundOnOff only writes 0 or 1.
		if( GameState.sound_is_on != 0) {
			BUTTON_ON.active = true;
			BUTTON_OFF.active = false;
			this.TEXT_BUTTON_ON_OFF.text = "ON";
		} else {
			BUTTON_OFF.active = true;
			BUTTON_ON.active = false;
			this.TEXT_BUTTON_ON_OFF.text = "OFF";
		}	
	}									
	
	private void CheckForButtonPresses () {
		if (InputTools.Get_Touch_Count() > 0) {
			UnityEngine.Touch touch = default(UnityEngine.Touch);
			// When testing in the editor, touch keeps its default value and is passed on as is.
			if( !GameState.testing_in_editor ) {
				touch = UnityEngine.Input.GetTouch(0);
			}

			if (InputTools.Raycast_Hit_Something(touch)) {
				if (InputTools.Phase_is_Began(touch)) {
					last_button_touched = InputTools.hit_object;					
					button_state = 1;
				}
				else {
					button_state = 0;
				}
			}
			DoButtonAction();
			// Cleared after each check so frames with no newly begun touch do nothing.
			button_state = 0;
		}
	}
	
	public virtual void Main() {		
	}
}
