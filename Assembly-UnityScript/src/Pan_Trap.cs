/*
 * Hands every trigger entry on to the registered player script, logging an error if none is set.
 */
using UnityEngine;

public class Pan_Trap : MonoBehaviour {

	public virtual void OnTriggerEnter(Collider other){
		if(GameState.pan_player_script){
			GameState.pan_player_script.OnTriggerEnter(other);
		}
		else{
			Debug.LogError("Pan_Player: Can't Find Pan_Player");
		}
	}
}
