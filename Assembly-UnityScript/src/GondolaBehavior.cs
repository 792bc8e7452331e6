/*
 * Sets both boat animations to ping-pong on Awake and, while enabled by StartAnimation, restarts
 * whichever one has stopped each frame until StopAnimation is called.
 */
using UnityEngine;

[System.Serializable]
public class GondolaBehavior : MonoBehaviour {
	
	[SerializeField]
	private Animation rightBoat;
	[SerializeField]
	private Animation leftBoat;
	
	private bool playAnimation = false;
	
	public virtual void Awake () {
		// PingPong makes each clip play forward and then backward over and over.
		foreach (AnimationState state in rightBoat.animation) {
			state.wrapMode = WrapMode.PingPong;
		}
		
		foreach (AnimationState state in leftBoat.animation) {
			state.wrapMode = WrapMode.PingPong;
		}
		
		playAnimation = false;
	}
	
	public virtual void StartAnimation () {
		playAnimation = true;
	}
	
	public virtual void StopAnimation () {
		playAnimation = false;
	}
	
	public virtual void Update () {
		if ( playAnimation ) {
			if ( !rightBoat.isPlaying ) {
				rightBoat.Play();
			}
			if ( !leftBoat.isPlaying ) {
				leftBoat.Play();
			}
		}
	}
}
