/*
 * Runs one open-and-close cycle of a trap door as a coroutine. It releases dust, enables the
 * trap's box colliders, turns off the main floor collider and drops the door. The door holds open
 * for m_trap_open_time, then rises, spawning reward coins once, and everything is restored.
 * m_trap_wait_time also serves as the state: 0 is idle, positive is open, and -1 is closing.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class TrapDoor : MonoBehaviour
{
	[SerializeField]
	GameObject m_trap_collision;

	[SerializeField]
	GameObject m_mbp_floor;

	[SerializeField]
	GameObject m_trap_door;

	[SerializeField]
	GameObject m_europe_dust_prefab;
	
	[SerializeField]
	float m_trap_open_time = 2.1f;
	
	float m_trap_wait_time;

	bool m_coins_spawned;
	
	public IEnumerator activate()
	{
		// A call while the door is open extends the hold by another m_trap_open_time, so 2.1
		// seconds left becomes 4.2. A call while closing (-1) matches neither branch and does
		// nothing.
		if (m_trap_wait_time > 0) {
			m_trap_wait_time += m_trap_open_time;
			yield break;
		
		} else if (m_trap_wait_time >= 0) {
			m_trap_wait_time = m_trap_open_time;
			GameObject europe_dust = (GameObject) Instantiate (m_europe_dust_prefab);
			europe_dust.particleEmitter.emit = true;
			yield return new WaitForSeconds (.5f);
			GameState.sound_script.play_character_sfx ("trap_door");
			
			for (int i = 0, c = m_trap_collision.GetComponentsInChildren(typeof (BoxCollider)).Length; i < c; i++) {
				(m_trap_collision.GetComponentsInChildren(typeof (BoxCollider))[i] as BoxCollider).enabled = true;
			}
			
			if ((GameState.m_collision_handler != null) && GameState.m_collision_handler.m_main_floor_collider != null) {
				GameState.m_collision_handler.m_main_floor_collider.SetActive (false);
			}

			var original_trap_pos = m_trap_door.transform.position;
			
			float elapsed = 0f;
			// At -6.75 units per second for about 0.2 s, the door moves roughly 1.35 along its
			// local z.
			float velocity = -(9f * 3f / 4f);
			while (elapsed <= 0.2f) {
				m_trap_door.transform.Translate (0f, 0f, velocity * Time.deltaTime);
				elapsed += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			
			// The countdown starts only after the 0.5 s delay and the drop, so extensions made
			// during them still count.
			while (m_trap_wait_time > 0) {
				m_trap_wait_time -= Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			
			europe_dust.particleEmitter.emit = false;
			
			m_trap_wait_time = -1;
			
			elapsed = 0f;
			// 1.0384616 per second for about 1.3 s also gives about 1.35, matching the drop;
			// resetting to original_trap_pos afterwards removes any drift caused by frame timing.
			velocity = 1.0384616f;
			while (elapsed <= 1.3f) {
				m_trap_door.transform.Translate (0f, 0f, velocity * Time.deltaTime);
				
				// Coins spawn once per cycle, the first frame the door's local y rises above
				// -2.27.
				if (m_trap_door.transform.localPosition.y > -2.27f && !m_coins_spawned) {
					GameState.spawner_script.spawn_trap_reward_coins (m_trap_door.transform.localPosition.y);
					m_coins_spawned = true;
				}
				
				elapsed += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			
			m_trap_door.transform.position = original_trap_pos;
			
			if (m_coins_spawned) {
				Transform child = null;
				// Detaches three coin clones from the door so they no longer follow its transform.
				for (int i = 0; i < 3; i++) {
					child = m_trap_door.transform.Find("Coin_Silver_Bonus(Clone)");
					child.parent = null;
				}
			}
			m_coins_spawned = false;
			
			if ((GameState.m_collision_handler != null) && GameState.m_collision_handler.m_main_floor_collider != null) {
				GameState.m_collision_handler.m_main_floor_collider.SetActive (true);
			}
			
			
			for (int i = 0, c = m_trap_collision.GetComponentsInChildren(typeof (BoxCollider)).Length; i < c; i++) {
				(m_trap_collision.GetComponentsInChildren(typeof (BoxCollider))[i] as BoxCollider).enabled = false;
			}
			
			m_trap_wait_time = 0;
			
		}
	}
}
