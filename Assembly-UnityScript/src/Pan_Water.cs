/*
 * Plays a brief splash when cloned objects enter the water. OnTriggerEnter spawns a particle
 * effect, lets it emit for 0.3 seconds and starts PlayWaterSFX. That coroutine plays one of two
 * splash sounds and holds the shared m_effect_playing count for the sound's length, which limits
 * overlapping splashes.
 */
using UnityEngine;
using System.Collections;

public class Pan_Water : MonoBehaviour {
	private int m_gutter_count;
	private float m_gutter_message_duration;
	public GameObject WATER_SPLASH_PARTICLE_FX;
	private int m_effect_playing;

	public Pan_Water(){
		m_gutter_message_duration = 3.0f;
	}

	public virtual IEnumerator OnTriggerEnter(Collider other_collider){
		GameObject what_hit_me = other_collider.gameObject;

		if(WATER_SPLASH_PARTICLE_FX && what_hit_me.ToString().Contains("(Clone)")){			
			GameObject part = (GameObject)Instantiate(WATER_SPLASH_PARTICLE_FX, (what_hit_me.transform.position + new Vector3(0, 0.2f, 0)), Quaternion.identity);
			ParticleEmitter partEmit = null;
			if(part){
				partEmit = (part.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter);
				if(partEmit){
					partEmit.emit = true;
				}
			}
			StartCoroutine(PlayWaterSFX());

			yield return new WaitForSeconds(0.3f);
		
			if(partEmit){
				partEmit.emit = false;
			}
		}

	}

	public virtual IEnumerator PlayWaterSFX(){
		// Integer Range excludes its upper bound, so random is either 1 or 2.
		int random = UnityEngine.Random.Range(1, 3);
		float remaining_time = 0.0f;

		// At most three splash sounds are counted as playing, so a fourth overlapping call plays
		// nothing.
		if(m_effect_playing < 3){
			if(random == 1){
				remaining_time = 0.7f;
				GameState.sound_script.play_collision_sfx("water_splash_a");
			}
			else{
				remaining_time = 1.0f;
				GameState.sound_script.play_collision_sfx("water_splash_b");
			}
			m_effect_playing++;
			while(remaining_time >= 0){
				remaining_time -= Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			m_effect_playing--;
		}
	}
}
