/*
 * Keeps its GameObject across scene loads and, on Android only, sends the back key to the in-game
 * UI's pause handling and the menu key to its options menu, but does nothing while a general or
 * specific popup is open.
 */
using UnityEngine;

[System.Serializable]
public class AndroidHelper : MonoBehaviour {
	public void Start () {
		// Without this the hardware button handling would stop at the first scene change.
		DontDestroyOnLoad( this.gameObject );
	}
	
	public void Update () {
		// handle android hardware buttons, if this is the android platform
		if( Application.platform == RuntimePlatform.Android ) {
			if( typeof( GameState ) != null ) if( GameState.general_popup_open || GameState.specific_popup_open ) return;
			
			// pause popup
			if( Input.GetKeyDown(KeyCode.Escape) && !Application.loadedLevelName.Contains( "Loading" ) && GameState.ingameui_script != null ) {
				float pos = GameState.ingameui_script.current_position();
				GameState.ingameui_script.hardware_button_pressed( pos );
			}
			if( Input.GetKeyDown(KeyCode.Menu ) )
			{
				if(GameState.ingameui_script != null) GameState.ingameui_script.Set_Position_To_Options_Menu();
			}
		}
	}
}
