/*
 * Gives touch code one path for devices and the editor. When GameState.testing_in_editor is set,
 * the left mouse button stands in for a single touch, and its down and up events stand in for the
 * began and ended phases. Raycast_Hit_Something finds the object under the touch as seen by the
 * front-most camera that hits, and stores it in static fields.
 */
using UnityEngine;

// Class for helping control touch and multi-platform input 

[System.Serializable]
public class InputTools : MonoBehaviour {
	// Variables for raycast
	[System.NonSerialized]
	static public bool          raycast_hit_something	= false;
	[System.NonSerialized]
	static public GameObject    hit_object;
	[System.NonSerialized]
	static public RaycastHit    hit;
	
	static public int Get_Touch_Count() {
		if(GameState.testing_in_editor) {
			// Reports one touch on any frame the button is held, pressed or released, so a release
			// frame still counts and Phase_is_Ended can see it.
			if(Input.GetMouseButton(0))			return 1;
			else if(Input.GetMouseButtonDown(0))return 1;
			else if(Input.GetMouseButtonUp(0))	return 1;
			else 								return 0;
		}
		else {
			return Input.touchCount;
		}
	}
	
	static public bool Phase_is_Began(Touch touch) {
		if (GameState.testing_in_editor)    return Input.GetMouseButtonDown(0);
		else			                    return touch.phase == TouchPhase.Began;
	}
	
	static public bool Phase_is_Ended(Touch touch) {
		if(GameState.testing_in_editor)     return Input.GetMouseButtonUp(0);
		else			                    return touch.phase == TouchPhase.Ended;
	}
	
	static public Vector2 Get_Position(Touch touch) {
		if(GameState.testing_in_editor)     return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		else			                    return touch.position;
	}
	
	static public bool Raycast_Hit_Something(Touch touch) {
		Camera[] cameras = Camera.allCameras;
		int depth = -99;
		bool hit_something = false;
		
		// A preset static flag skips the raycast and leaves hit and hit_object as they were.
		if(raycast_hit_something) return true;
		
		for(int i=0; i< cameras.Length; ++i)
		{
			if(cameras[i] != null) {
				// Tries only cameras deeper than the best hit so far, so a later hit at higher
				// depth replaces hit_object and the front-most hitting camera wins. Rays reach 100
				// units.
				if (cameras[i].depth > depth) {
					Ray ray = cameras[i].ScreenPointToRay(Get_Position(touch));
					if(Physics.Raycast(ray, out hit, 100)) {
						hit_something = true;
						depth = (int)cameras[i].depth;
						hit_object = hit.collider.gameObject;
					}
				}
				else if (cameras[i].depth == depth) if(Debug.isDebugBuild || Application.isEditor) Debug.LogWarning("Two cameras share the same depth");
			}
		}
		
		return hit_something;
	}
}
