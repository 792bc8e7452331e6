/*
 * Drives a one-shot giant-coin sequence as a state machine that Update advances once per frame.
 * The sequence plays a falling sound, waits, loops the coin animation, then plays a landing sound
 * and starts an earthquake. It then swaps in a physics-driven coin clone and a dynamic dragon and
 * records both with the spawner and collections manager. States 2 and 4 only move on when
 * IncrementState is called from outside. After the last state the object deactivates itself until
 * StartAnimation is called again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GiantCoinAnimationController : MonoBehaviour {
	
	[SerializeField]
	private GameObject giantCoinPrefab;
	[SerializeField]
	private Animation animationComponent;
	[SerializeField]
	private GameObject StaticDragon;
	[SerializeField]
	private float DragonGiantCoinForceScale = 7f;
	[SerializeField]
	private float DragonGiantCoinTorqueScale = 3f;
	
	[SerializeField]
	private float giantCoinForce = 7f;
	[SerializeField]
	private float timeToWaitBeforeDragonFallsOff = 0.15f;
	
	[SerializeField]
	private GameObject PREFAB_DRAGON_DYNAMIC_EASY;
	
	private Collider m_sub_collider_collider;
	private Collider m_dragon_main_collider;
	private Collider m_gc_collider;
	
	/// <summary>
	/// Current step of UpdateAnimation, from 0 to 7; each branch either advances it, waits, or
	/// resets it to 0.
	/// </summary>
	private int state = 0;
	
	private float cumulativeTime = 0f;
	
	public virtual void StartAnimation () {
		Debug.Log("called start animation");
		gameObject.active = true;
		state = 0;
	}
	
	private void UpdateAnimation() {		
		
		if ( state == 0 ) {
			animation.Stop();
			animation.Rewind();
			
			animation.wrapMode = WrapMode.Once;
			
			GameState.sound_script.play_character_sfx("giant_coin_falling");
			
			cumulativeTime = 0f;
			
			state++;
			
		} else if ( state == 1 ) {
			
			cumulativeTime += Time.deltaTime;
			
			// Time.deltaTime is summed across frames, so at 60 fps this holds for about 121 frames
			// before moving to state 2.
			if ( cumulativeTime > 2f ) {
				state++;
			}
			
		} else if ( state == 2 ) {
			
			// Keeps restarting the clip while in state 2, because the wrap mode is Once; nothing
			// here leaves state 2, only IncrementState.
			if ( !animation.isPlaying ) {
				animation.Play();
			}
			
		} else if ( state == 3 ) {
			
			GameState.sound_script.play_collision_sfx("giant_coin_landing");
			
			StartCoroutine(GameState.spawner_script.Earthquake());
			
			state++;
	
		} else if ( state == 4 ) {
			//do nothing
		} else if ( state == 5 ) {
			
			GameState.sound_script.play_collision_sfx("giant_coin_landing");
			
			Transform ghostSpawnPosition = gameObject.transform;
			
			animation.Stop();
			animation.Rewind();

			GameObject clone = (GameObject)Instantiate(giantCoinPrefab, ghostSpawnPosition.position,
				ghostSpawnPosition.rotation);
			
			// Poses the object at the clip's first frame, so the animated coin returns to its
			// start pose while the physics clone continues from where it was.
			gameObject.SampleAnimation(gameObject.animation.clip, 0f);
			
			clone.rigidbody.AddForce(Vector3.right * giantCoinForce);
			
			Coin coin_script = clone.GetComponent("Coin") as Coin;
			
			if ( coin_script ) {
				coin_script.touched_down = 1;
			}
			
			
			GameState.spawner_script.Add_New_Special_Coin(clone);
			
			GameState.spawner_script.Save_Special_Coins_In_Game();
			
			// Spawn the dragon next
			// We need to update the collections manager
			
			GameObject this_dragon = null;
			
			// The easy dragon prefab comes from this component; otherwise the first prefab of the
			// collection at DYNAMIC_DRAGON_INDEX is used.
			if ( ABTestFunctions.m_dragon_is_easy_to_collect ) {
				this_dragon = PREFAB_DRAGON_DYNAMIC_EASY;
			} else {
				this_dragon = GameState.collections_manager_script.COLLECTIONS_ARRAY[GameState.collections_manager_script.DYNAMIC_DRAGON_INDEX].A_TRINKET_PREFABS[0];
			}
			
			GameObject new_dynamic_dragon =  (GameObject)Instantiate(this_dragon, StaticDragon.transform.position,
				StaticDragon.transform.rotation);
			
			GameState.collections_manager_script.a_obj_trinkets_in_play_area.Push(new_dynamic_dragon);
			
			// The index pair is stored as a Vector2 with the collection index in x and 0 in y,
			// matching the prefab slot 0 used above.
			GameState.collections_manager_script.a_indices_trinkets_in_play_area.Push(
				new Vector2((float)GameState.collections_manager_script.DYNAMIC_DRAGON_INDEX,
										0f));
			
			GameState.collections_manager_script.Save_Trinkets_In_Game();
			
			// Get rid of the old one
			
			DragonStaticBehavior static_dragon_script =
				StaticDragon.GetComponent("DragonStaticBehavior") as DragonStaticBehavior;
			
			static_dragon_script.DeactivateStaticDragon();
			
			Transform tr_sub_collider = new_dynamic_dragon.transform.Find("Subcollider");
			
			m_sub_collider_collider = tr_sub_collider.gameObject.GetComponent("Collider") as Collider;
			
			m_dragon_main_collider = new_dynamic_dragon.GetComponent("Collider") as Collider;
			
			m_gc_collider = clone.GetComponent("Collider") as Collider;
			
			// Coin-dragon collisions stay off until state 6 turns them back on after
			// timeToWaitBeforeDragonFallsOff seconds (0.15 by default).
			Physics.IgnoreCollision(m_gc_collider, m_dragon_main_collider, true);
			
			Physics.IgnoreCollision(m_gc_collider, m_sub_collider_collider, true);
			
			if ( ABTestFunctions.m_dragon_is_easy_to_collect  ) {
				StartCoroutine(Wait_And_Add_Force_To_Dragon(new_dynamic_dragon));
			}
			
			new_dynamic_dragon.rigidbody.AddForce(Vector3.right * DragonGiantCoinForceScale);
			
			new_dynamic_dragon.rigidbody.angularVelocity = new Vector3(10f, 10f, 10f);
			
			cumulativeTime = 0f;
			
			state++;
		} else if ( state == 6 ) {
			
			cumulativeTime += Time.deltaTime;
			
			if ( cumulativeTime >= timeToWaitBeforeDragonFallsOff ) {
				
				// Destroyed Unity objects test false, so this skips the call if either object was
				// removed during the wait.
				if ( m_gc_collider && m_dragon_main_collider && m_sub_collider_collider ) {
					Debug.Log("ignore false");
					Physics.IgnoreCollision(m_gc_collider, m_dragon_main_collider, false);
					Physics.IgnoreCollision(m_gc_collider, m_sub_collider_collider, false);
				}
				
				state++;
			}
		
		} else if ( state == 7 ) {
			
			state = 0;
			
			gameObject.active = false;
			
		}
	}
	
	public virtual IEnumerator Wait_And_Add_Force_To_Dragon(GameObject dragon_object) {
		
		// For the easy dragon this adds a second rightward push of 15 about 0.1 s after the push
		// of DragonGiantCoinForceScale in state 5.
		yield return new WaitForSeconds(0.1f);
		
		if ( dragon_object && dragon_object.rigidbody ) {
			dragon_object.rigidbody.AddForce(Vector3.right * 15f);
		}
		
	}
	
	
	
	/// <summary>
	/// The only way out of states 2 and 4, whose branches never change state themselves.
	/// </summary>
	public virtual void IncrementState() {
		state++;
	}
	
	public virtual void Update () {
		UpdateAnimation();
	}
}
