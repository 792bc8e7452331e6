/*
 * Runs the loading screen: clears the popup and interstitial flags, picks the background for the
 * game named by the persistent selection object, and starts loading that scene asynchronously. If
 * the object or its component is missing, nothing loads and only a log line is written.
 */
using UnityEngine;

[System.Serializable]
public class Loading : MonoBehaviour {
	[SerializeField] private MeshRenderer m_loading_background;
	[SerializeField] private Material     m_wt_material;
	[SerializeField] private Material     m_china_material;
	[SerializeField] private Material	  m_japan_material;
	[SerializeField] private Material     m_europe_material;
	
	public AsyncOperation m_async_load_operation;
	public void Start () {
		GameState.general_popup_open 	= false;
		GameState.specific_popup_open 	= false;
		GameState.recent_interstitial 	= false;
		
		// Set the material based on the game that was selected.  
		GameObject game_selected_object = GameObject.Find("PersistentGameSelected(Clone)");
		if(game_selected_object) {
			PersistentGameSelected script = (PersistentGameSelected) game_selected_object.GetComponent("PersistentGameSelected");
			if(script) {
				if(script.game_selected == "China") {
					m_loading_background.material = m_china_material;
			    }
				else if(script.game_selected == "Japan") {
					m_loading_background.material = m_japan_material;
				}
				else if(script.game_selected == "Europe") {
					m_loading_background.material = m_europe_material;
				}
				else {
					// Any other name falls back to m_wt_material, and the scene is still loaded by
					// that name.
					m_loading_background.material = m_wt_material; 
				}
				// The selected game string is itself the scene name, so it must match a scene in
				// the build.
				m_async_load_operation = Application.LoadLevelAsync( script.game_selected );
			}
			else Debug.Log("Could not find GameSelected");
		}
		else Debug.Log("Could not find game selected object");
		
		// Collects garbage on every Start, whether or not a load began.
		System.GC.Collect();
	}
}
