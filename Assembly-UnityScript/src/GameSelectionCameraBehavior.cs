/*
 * Routes touches on the game-selection screen to the map icons. A touch that begins and ends on
 * the same icon picks that icon's game in the GameSelectionGUIBehavior on gameSelectionGUI.
 * CheckInput runs every frame and keeps the object hit when the touch began in m_down_button, so
 * the release can be compared against it.
 */
using UnityEngine;

[System.Serializable]
public class GameSelectionCameraBehavior : MonoBehaviour
{
	[SerializeField]
	GameObject chinaMapIcon;
	[SerializeField]
	GameObject japanMapIcon;
	[SerializeField]
	GameObject europeMapIcon;
	[SerializeField]
	GameObject gameSelectionGUI;
	GameObject comingFromIcon;
	GameObject goingToIcon;
	GameObject m_down_button;
	bool m_original_button_cancelled = false;
	public GameSelectionCameraBehavior () {}
	public virtual void  Start (){ AdSystem.show_banner(); }
	public virtual void  Update (){
		CheckInput();
	}
	
	
	private void  CheckInput (){
		if(InputTools.Get_Touch_Count() > 0){
			Touch touch = default(Touch);
			// When GameState.testing_in_editor is set, the default Touch is passed to InputTools
			// unchanged.
			if(!GameState.testing_in_editor){
				touch = Input.GetTouch(0);
			}
			Ray r = Camera.main.ScreenPointToRay(InputTools.Get_Position(touch));
			if(InputTools.Phase_is_Began(touch)){
				if(InputTools.Raycast_Hit_Something(touch)){
					m_down_button = InputTools.hit_object;
				}
				else m_down_button = null;
			}
			else if(InputTools.Phase_is_Ended(touch)){
				// A release that hits nothing does nothing; a release on a different object calls
				// Button_Cancel with the object first pressed.
				if(InputTools.Raycast_Hit_Something(touch)){
					if(InputTools.hit_object == m_down_button)
						Button_Up(InputTools.hit_object);
					else Button_Cancel(m_down_button);
				}
			}
			//Method for checking the button while it is being held.
			else {
				// Sliding off the pressed object calls Button_Cancel unless
				// m_original_button_cancelled is set; sliding back onto it while the flag is set
				// calls Button_Down, which clears the flag.
				if(InputTools.Raycast_Hit_Something(touch)){
					if(InputTools.hit_object != m_down_button){
						if(!m_original_button_cancelled)
							Button_Cancel(m_down_button);
					}
					else if(m_original_button_cancelled)
						Button_Down(InputTools.hit_object);
				}
			}
		}
	}
	
	
	private void  Button_Down ( GameObject touched_object  ){
		m_original_button_cancelled = false;
	}
	
	private void  Button_Up ( GameObject touched_object  ){
		// Releases while GameState.paused are ignored, and objects other than the three icons
		// change nothing.
		if(GameState.paused)
			return ;
		GameSelectionGUIBehavior gui_behavior = gameSelectionGUI.GetComponent(typeof(GameSelectionGUIBehavior)) as GameSelectionGUIBehavior;
		if(touched_object == chinaMapIcon){
			gui_behavior.ChangeSelectedGame("China");
		}
		else if(touched_object == japanMapIcon){
			gui_behavior.ChangeSelectedGame("Japan");
		}
		else if(touched_object == europeMapIcon){
			gui_behavior.ChangeSelectedGame("Europe");
		}
	}
	
	private void  Button_Cancel ( GameObject touched_object  ){
	}
	
	public virtual void  Main (){}
}
