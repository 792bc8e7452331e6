/*
 * A per-coin component that stores a coin type number and a landed flag, and runs short coroutines
 * that change the coin's physics or particle effects and then undo the change. The type checks
 * compare the type number with fixed values, and Start uses one of them to keep only giant coins
 * enabled. The two collection-bonus methods roll a random number and may ask the shared spawner to
 * convert this coin's object. Most timed effects save or offset a value, wait, then restore it, so
 * other changes made during the wait can be overwritten.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Coin : MonoBehaviour
{
	/// <summary>
	/// Read directly by the landing trigger and compared with fixed values by the Is_ methods.
	/// </summary>
	public int m_coin_type;
	/// <summary>
	/// Stays 0 until the coin lands, then is set to 1. The landing trigger skips coins where it is
	/// nonzero, so landing effects run once.
	/// </summary>
	public int touched_down;
	public GameObject EMITTER_FX_PREFAB;

	private GameObject EMITTER_FX_OBJECT;

	public Collider COLLIDER;

	public void Set_Coin_Type(int type_number)
	{
		m_coin_type = type_number;
	}

	public IEnumerator Temporarily_Decrease_Friction_Of_New_Coin()
	{
		float original_friction = COLLIDER.material.dynamicFriction;

		COLLIDER.material.dynamicFriction = 0.1f;
		yield return new WaitForSeconds(1);
		// The collider may be destroyed during the wait. Unity treats a destroyed object as false,
		// so the restore is skipped then.
		if (COLLIDER)
			COLLIDER.material.dynamicFriction = original_friction;
	}

	public void Set_Coin_Dynamic_Friction(float dynamic_friction)
	{
		COLLIDER.material.dynamicFriction = dynamic_friction;
	}

	public void Ninja_Coin_Collection_Bonus()
	{
		// Example: with a chance of 0.25, rolls below 0.25 convert the coin, which is about a
		// quarter of landings.
		float roll = Random.Range(0f, 1.0f);

		if (roll < CollectionBonus.Get_Chance_To_Change_To_Silver_Or_Ninja())
			GameState.spawner_script.StartCoroutine(
					GameState.spawner_script.Convert_Coin_To_Special(
						gameObject, GameState.spawner_script.COIN_PREFAB_INDEX_PURPLE, true
						)
					);
	}

	public void Silver_Coin_Collection_Bonus()
	{
		float roll = Random.Range(0f, 1.0f);

		if (roll < CollectionBonus.Get_Chance_To_Change_To_Silver_Or_Ninja())
			GameState.spawner_script.StartCoroutine(
					GameState.spawner_script.Convert_Coin_To_Special(
						gameObject, GameState.Silver_Coin_Index, true
						)
					);
	}

	public IEnumerator Temporary_Drag_Increase()
	{
		float original_drag = rigidbody.drag;

		// Drag is raised to 15 for one second and then set back to the value saved above.
		rigidbody.drag = 15;
		yield return new WaitForSeconds(1);
		rigidbody.drag = original_drag;
	}

	public void CreateEmitter()
	{
		if (!EMITTER_FX_PREFAB)
		{
			Debug.Log("No emitter prefab hooked up.");
		}
		else
		{
			// Parenting the effect to the coin at local zero makes it follow the coin. The field
			// keeps only the latest instance.
			EMITTER_FX_OBJECT = (GameObject)Instantiate(EMITTER_FX_PREFAB, Vector3.zero, Quaternion.identity);

			EMITTER_FX_OBJECT.transform.parent			= this.gameObject.transform;
			EMITTER_FX_OBJECT.transform.localPosition	= Vector3.zero;
		}
	}

	public IEnumerator Arrive_From_Shower(bool bonus_coin)
	{
		Rigidbody my_rigid		= this.rigidbody;

		// Drag is offset, not saved, so other drag changes during the wait survive. Example: drag
		// 0.5 becomes 3.5 for a bonus coin and returns to 0.5.
		my_rigid.drag	+= 2;

		if (bonus_coin)
			my_rigid.drag	+= 1;

		CreateEmitter();
		// This is null when no prefab is set, so every later step checks it.
		ParticleEmitter particle_emitter	= EMITTER_FX_OBJECT ? (ParticleEmitter)EMITTER_FX_OBJECT.GetComponent("ParticleEmitter") : null;

		if (EMITTER_FX_OBJECT)
		{
			EMITTER_FX_OBJECT.active	= true;

			if (particle_emitter)
			{
				particle_emitter.emit				= true;
				particle_emitter.useWorldSpace		= true;
				// Equal min and max give a steady 30 particles per second.
				particle_emitter.minEmission		= 30;
				particle_emitter.maxEmission		= 30;
			}
		}

		yield return new WaitForSeconds(1);

		if (particle_emitter)
			particle_emitter.emit	= false;

		if (my_rigid)
		{
			my_rigid.drag	-= 2;

			// Subtract the bonus drag back off.
			if (bonus_coin)
				my_rigid.drag -= 1;
		}
	}

	public IEnumerator Sparkle()
	{
		CreateEmitter();

		if (EMITTER_FX_OBJECT)
		{
			EMITTER_FX_OBJECT.active		= true;

			ParticleEmitter particle_emitter	= (ParticleEmitter)EMITTER_FX_OBJECT.GetComponent("ParticleEmitter");
			if (particle_emitter)
				particle_emitter.emit				= true;

			yield return new WaitForSeconds(2);

			if (particle_emitter)
				particle_emitter.emit	= false;
		}
	}

	public void Start()
	{
		// Only giant coins keep this component enabled.
		if (!Is_Giant_Coin())
			this.enabled					= false;

		rigidbody.useConeFriction		= false;
	}

	public bool Is_Silver_Coin()
	{
		return m_coin_type == 4;
	}

	public bool Is_Red_Coin()
	{
		return m_coin_type == 2;
	}

	public bool Is_Giant_Coin()
	{
		return m_coin_type == 12;
	}

	public bool Is_Ninja_Coin()
	{
		return m_coin_type == 13;
	}

	public bool Is_Trap_Coin()
	{
		return m_coin_type == 14;
	}

	public IEnumerator Giant_Coin_Landing()
	{
		// Started on this coin's component, so the coroutine is tied to this coin's object and not
		// to the spawner.
		StartCoroutine(GameState.spawner_script.Earthquake());


		GameState.sound_script.play_collision_sfx("giant_coin_landing");

		touched_down = 1;
		yield return new WaitForSeconds(0.5f);
		GameState.sound_script.play_collision_sfx("many_coins_clanging");
	}
}
