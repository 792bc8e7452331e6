/*
 * Plays a timed sequence that reveals a dragon on a coin-pusher machine. The machine materials
 * fade dark and back, optional flame emitters run, coins and trinkets slide forward along z, and
 * the object's own material fades in to full opacity. StartSpawn resets shared state and sets the
 * animating flag. FixedUpdate then calls StateUpdate each physics step, which walks the state
 * field from -3 up to 3 and back to -3. cumulativeTime is reset between phases and also scales the
 * push in ApplyForceToAllCoinsAndPrizes, which measures every move from a start z kept per object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DragonStaticBehavior : MonoBehaviour
{
	[SerializeField]
	private Renderer machine_renderer;
	[SerializeField]
	private Renderer left_wall_renderer;
	[SerializeField]
	private Renderer right_wall_renderer;
	[SerializeField]
	private GameObject particleFXForSpawningStaticDragon;
	[SerializeField]
	private GameObject particleFXFlamesForDragon01;
	[SerializeField]
	private GameObject particleFXFlamesForDragon02;
	/// <summary>
	/// Seconds over which state 2 raises the object's alpha from 0 to 1.
	/// </summary>
	[SerializeField]
	private float totalAnimationTimeForSpawningDragon = 3F;
	/// <summary>
	/// Seconds the flames run in state 1; also the divisor that turns elapsed time into push
	/// progress and into the speed of gotop.
	/// </summary>
	[SerializeField]
	private float amountOfTimeInSecondsToApplyDragonFlames = 3F;
	/// <summary>
	/// Objects at or below this height are moved directly; higher ones are parented to gotop
	/// instead.
	/// </summary>
	[SerializeField]
	private float yLimitForFlameDragonCoinPush = 0.11F;
	[SerializeField]
	private float distanceCoinsShouldTravelBelowYLimit = 0.5F;
	/// <summary>
	/// Also sets the total z distance gotop travels over the flame time.
	/// </summary>
	[SerializeField]
	private float distanceCoinsShouldTravelAboveYLimit = 1F;
	/// <summary>
	/// Z distance trinkets at or below the height limit have travelled once push progress reaches
	/// 1.
	/// </summary>
	[SerializeField]
	private float distancePrizesShouldTravel = 1.5F;
	[SerializeField]
	private GameObject collectionManagerObject;
	[SerializeField]
	private Progression PROGRESSION_COMP;
	/// <summary>
	/// Phase of the reveal sequence; -3 is both the first phase and the value restored at the end.
	/// </summary>
	private int state = 0;
	/// <summary>
	/// Gates FixedUpdate; set by StartSpawn and cleared in state 3.
	/// </summary>
	private bool animating = false;
	private Color colorInterp;
	private float cumulativeTime = 0F;
	/// <summary>
	/// Maps a GameObject instance ID to the z it had when first pushed; values are boxed floats
	/// read back through ToString and parseFloat.
	/// </summary>
	private Hashtable objectsToBeMoved = new Hashtable();
	private bool m_withDragonBreath = false;
	/// <summary>
	/// Holder that carries raised objects forward while pushing and releases them in state 3.
	/// </summary>
	[SerializeField]
	private GameObject gotop;
	
	/// <summary>
	/// Reassigns the same values as the field initializers.
	/// </summary>
	public DragonStaticBehavior()
	{
		this.totalAnimationTimeForSpawningDragon = 3F;
		this.amountOfTimeInSecondsToApplyDragonFlames = 3F;
		this.yLimitForFlameDragonCoinPush = 0.11F;
		this.distanceCoinsShouldTravelBelowYLimit = 0.5F;
		this.distanceCoinsShouldTravelAboveYLimit = 1F;
		this.distancePrizesShouldTravel = 1.5F;
		this.objectsToBeMoved = new Hashtable();
	}
	
	/// <summary>
	/// The caller chooses whether the flame phase runs; alpha starts at 0 so the object is
	/// invisible until state 2 fades it in.
	/// </summary>
	public virtual void StartSpawn(  bool withDragonBreath  )
	{
		this.m_withDragonBreath = withDragonBreath;
		this.state = -3;
		// Drops start positions from a previous run, so objects are not pushed from stale z
		// values.
		this.objectsToBeMoved.Clear();
		Color target_color = Color.black;
		cumulativeTime = 0;
		target_color.a = 0;
		this.gameObject.renderer.material.SetColor( "_Color", target_color);
		animating = true;
	}
	
	/// <summary>
	/// Advances at most one phase per call; states -2, 0 and 3 act once and move on, the others
	/// accumulate time until their condition holds.
	/// </summary>
	public virtual void StateUpdate()
	{
		if( this.state == -3 ) // Wait for the progression ui to fade out before starting the animation
		{
			cumulativeTime += Time.deltaTime;
			// Needs both half a second elapsed and no level-up popup; while the popup stays up the
			// sequence waits here.
			if( cumulativeTime >= .5f && !PROGRESSION_COMP.m_showing_level_up_popup) {
				this.state++;
			}
		}
		else if( this.state == -2 ) // Fade the machine to black
		{
			// The coroutine takes 21 steps of 0.2 seconds, about 4.2 seconds, running alongside
			// the 4 second wait in state -1.
			StartCoroutine( MakeMachineDark() );
			GameState.sound_script.play_character_sfx("dragon_fall");
			cumulativeTime = 0;
			this.state++;
		}
		else if( this.state == -1 ) // Wait for 4 seconds
		{			
			cumulativeTime += Time.deltaTime;
			if( cumulativeTime >= 4 )
			{
				this.state++;
			}		
		}
		else if( this.state == 0 ) // Start Fire Particle System if Required
		{
			if( this.m_withDragonBreath )
			{
				GameState.sound_script.play_character_sfx("dragon_breath");
				((ParticleEmitter) particleFXFlamesForDragon01.GetComponent(typeof(ParticleEmitter))).emit = true;
				((ParticleEmitter) particleFXFlamesForDragon02.GetComponent(typeof(ParticleEmitter))).emit = true;
			}
			
			// Restarts the timer so state 1 measures flame time from zero.
			cumulativeTime = 0;
			this.state++;
		}
		else if( this.state == 1 ) // Start animation to slide up the back wall and make the machine bright back again
		{
			cumulativeTime += Time.deltaTime;
			// Without dragon breath this is true on the first call, so the state advances at once.
			if( !this.m_withDragonBreath || cumulativeTime >= this.amountOfTimeInSecondsToApplyDragonFlames )
			{				
				((ParticleEmitter) particleFXFlamesForDragon01.GetComponent(typeof(ParticleEmitter))).emit = false;
				((ParticleEmitter) particleFXFlamesForDragon02.GetComponent(typeof(ParticleEmitter))).emit = false;
				((ParticleEmitter) particleFXForSpawningStaticDragon.GetComponent(typeof(ParticleEmitter))).emit = true;
			    // The reset comes before the push below, so on this last call SmoothStep(0,1,0)
			    // adds no offset and the emptied hashtable records fresh start positions.
			    cumulativeTime = 0;
				this.objectsToBeMoved.Clear();
				// Brightening takes 21 steps of 0.05 seconds, about 1.05 seconds, overlapping
				// state 2.
				StartCoroutine( MakeMachineBrightAgain() );
				this.state++;
			}
			
			// Runs on every step of state 1, including the step that leaves it.
			this.ApplyForceToAllCoinsAndPrizes();
		}
		else if( this.state == 2 ) // Light show : Wait for the duration in seconds mentioned to make for the transition of fade and opacity changes
		{
			cumulativeTime += Time.deltaTime;
			// Example: 1.5 of 3 seconds gives factor 0.5 and so alpha 0.5; the factor is clamped
			// at 1.
			var factor = cumulativeTime/totalAnimationTimeForSpawningDragon;
			if( factor >= 1 )factor = 1;
			colorInterp = Color.white;
			colorInterp.a = factor;
			this.gameObject.renderer.material.SetColor( "_Color", colorInterp);

			if( factor >= 1 )
			{
				((ParticleEmitter) particleFXForSpawningStaticDragon.GetComponent(typeof(ParticleEmitter))).emit = false;
				this.state++;
			}
		}
		else if( this.state == 3 ) // Light show : 
		{	
			//	Deattach the coins that we fed into the machine for the light show from the parent prefab
			gotop.transform.DetachChildren();
			this.animating = false;
			// With animating false no further updates run, and -3 leaves the object ready for the
			// next StartSpawn.
			this.state = -3;
		}
	}
	
	/// <summary>
	/// Reads the opacity written by StartSpawn and state 2.
	/// </summary>
	public virtual float my_alpha()
	{
		return this.gameObject.renderer.material.GetColor( "_Color" ).a;
	}
	
	/// <summary>
	/// Stops only the spawning emitter; the flame emitters keep their current emit value.
	/// </summary>
	public virtual void DeactivateStaticDragon()
	{
		((ParticleEmitter) particleFXForSpawningStaticDragon.GetComponent(typeof(ParticleEmitter))).emit = false;
		this.gameObject.active = false;	
	}
	
	/// <summary>
	/// Because StateUpdate runs from here, Time.deltaTime inside it returns the fixed timestep.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if( !animating )
			return;
		
		this.StateUpdate();
	}
	
	/// <summary>
	/// Special coins, gold coins and box coins listed by the camera's Spawner, plus trinkets listed
	/// by CollectionsManager, are handled the same way. An object at or below the height limit gets
	/// its rigidbody z set to its recorded start z plus an eased share of its travel distance. A
	/// higher object is parented to gotop if it has no parent. gotop then moves forward one step.
	/// </summary>
	void ApplyForceToAllCoinsAndPrizes()
	{
		GameObject go = null;
		float prev_z = 0;
		var spawner =  ((Spawner) Camera.main.GetComponent(typeof(Spawner)));
		var distanceToBePushed = 1.0F;
		
		// Without a Spawner on the main camera nothing is moved, gotop included.
		if (!spawner) {
			Debug.Log ("Spawner script not attached to camera.");
		} else {
			var special_coin_count = ((Spawner) Camera.main.GetComponent(typeof(Spawner))).m_special_coins_in_game.length;
			for( var j = 0; j < special_coin_count; j ++ )
			{
				go = spawner.m_special_coins_in_game[j] as GameObject;
				if( !this.objectsToBeMoved.ContainsKey(go.GetInstanceID()) )
				{
					// Start z is stored only the first time an object is seen, so each call adds
					// its offset to the same origin instead of compounding.
					this.objectsToBeMoved[go.GetInstanceID()] = (((Rigidbody) go.GetComponent(typeof(Rigidbody)))).position.z;
				}			
				prev_z = UnityBuiltins.parseFloat(this.objectsToBeMoved[go.GetInstanceID()].ToString());
				if( go.transform.position.y <= yLimitForFlameDragonCoinPush )
				{
					distanceToBePushed = go.transform.position.y <= yLimitForFlameDragonCoinPush ? this.distanceCoinsShouldTravelBelowYLimit : this.distanceCoinsShouldTravelAboveYLimit;
					// Example: 1.5 of 3 seconds gives SmoothStep(0,1,0.5) = 0.5; with a distance
					// of 0.5, z becomes start plus 0.25, and start plus 0.5 once time reaches 3,
					// since SmoothStep clamps its input.
					var newZ = prev_z + (Mathf.SmoothStep(0,1,cumulativeTime/this.amountOfTimeInSecondsToApplyDragonFlames)*distanceToBePushed);
					var pos = go.rigidbody.position;
					pos.z = newZ;
					go.rigidbody.position = pos;
				}
				else
				{
					// Attach to the parent and let the parent game object handle it					
					if( !go.transform.parent )
					{
						// Objects that already have any parent keep it.
						go.transform.parent = gotop.transform;
					}
				}
			}
			
			var gold_coin_count = ((Spawner) Camera.main.GetComponent(typeof(Spawner))).m_gold_coins_in_game.length;
			for( var i = 0; i < gold_coin_count; i ++ )
			{
				go = spawner.m_gold_coins_in_game[i] as GameObject;
				if( !this.objectsToBeMoved.ContainsKey(go.GetInstanceID()) )
				{
					this.objectsToBeMoved[go.GetInstanceID()] = go.transform.position.z;
				}			
			
				prev_z = UnityBuiltins.parseFloat(this.objectsToBeMoved[go.GetInstanceID()].ToString());
				if( go.transform.position.y <= yLimitForFlameDragonCoinPush )
				{
					distanceToBePushed = go.transform.position.y <= yLimitForFlameDragonCoinPush ? this.distanceCoinsShouldTravelBelowYLimit : this.distanceCoinsShouldTravelAboveYLimit;
					var newZ = prev_z + (Mathf.SmoothStep(0,1,cumulativeTime/this.amountOfTimeInSecondsToApplyDragonFlames)*distanceToBePushed);
					var pos = go.rigidbody.position;
					pos.z = newZ;
					go.rigidbody.position = pos;
				}
				else
				{
					// Attach to the parent and let the parent game object handle it					
					if( !go.transform.parent )
					{
						go.transform.parent = gotop.transform;
					}
				}
			}
			
			var box_coin_count = ((Spawner) Camera.main.GetComponent(typeof(Spawner))).m_gold_coins_using_box_in_game.length;
			for( var m = 0; m < box_coin_count; m ++ )
			{
				go = spawner.m_gold_coins_using_box_in_game[m] as GameObject;
				if( !this.objectsToBeMoved.ContainsKey(go.GetInstanceID()) )
				{
					this.objectsToBeMoved[go.GetInstanceID()] = go.transform.position.z;
				}			
			
				prev_z = UnityBuiltins.parseFloat(this.objectsToBeMoved[go.GetInstanceID()].ToString());
				if( go.transform.position.y <= yLimitForFlameDragonCoinPush )
				{
					distanceToBePushed = go.transform.position.y <= yLimitForFlameDragonCoinPush ? this.distanceCoinsShouldTravelBelowYLimit : this.distanceCoinsShouldTravelAboveYLimit;
					var newZ = prev_z + (Mathf.SmoothStep(0,1,cumulativeTime/this.amountOfTimeInSecondsToApplyDragonFlames)*distanceToBePushed);
					var pos = go.rigidbody.position;
					pos.z = newZ;
					go.rigidbody.position = pos;
				}
				else
				{
					// Attach to the parent and let the parent game object handle it					
					if( !go.transform.parent )
					{
						go.transform.parent = gotop.transform;
					}
				}
			}
			
			var trinket_count = ((CollectionsManager) collectionManagerObject.GetComponent(typeof(CollectionsManager))).a_obj_trinkets_in_play_area.length;
			for( var n = 0; n < trinket_count; n ++ )
			{
				go = ((CollectionsManager) collectionManagerObject.GetComponent(typeof(CollectionsManager))).a_obj_trinkets_in_play_area[n] as GameObject;
				if( !this.objectsToBeMoved.ContainsKey(go.GetInstanceID()) )
				{
					this.objectsToBeMoved[go.GetInstanceID()] = go.transform.position.z;
				}			
			
				prev_z = UnityBuiltins.parseFloat(this.objectsToBeMoved[go.GetInstanceID()].ToString());
				if( go.transform.position.y <= yLimitForFlameDragonCoinPush )
				{
					// Trinkets use a single distance for every object in this branch.
					var newZ = prev_z + (Mathf.SmoothStep(0,1,cumulativeTime/this.amountOfTimeInSecondsToApplyDragonFlames)*this.distancePrizesShouldTravel);
					var pos = go.rigidbody.position;
					pos.z = newZ;
					go.rigidbody.position = pos;
				}
				else
				{
					// Attach to the parent and let the parent game object handle it					
					if( !go.transform.parent )
					{
						go.transform.parent = gotop.transform;
					}
				}
			}
			
			// Example: a distance of 1 over 3 seconds with a 0.02 second step moves gotop about
			// 0.0067 per call, about 1 unit over the full flame time.
			var newZPosition = gotop.transform.position.z + (this.distanceCoinsShouldTravelAboveYLimit/(this.amountOfTimeInSecondsToApplyDragonFlames)*Time.deltaTime);
			var posn = gotop.transform.position;
			posn.z  = newZPosition;
			gotop.transform.position = posn;
		}
	}
	
	/// <summary>
	/// Sets one grey value on both machine materials, both walls and, when a collision handler and
	/// plow exist, the plow, stepping from 1 down to -1 in tenths.
	/// </summary>
	private IEnumerator MakeMachineDark ()
	{
		// Index 1 requires the machine renderer to have at least two materials.
		Material machine_mat_a	= machine_renderer.materials[0];
		Material machine_mat_b = machine_renderer.materials[1];
		Material left_wall_material = left_wall_renderer.material;
		Material right_wall_material = right_wall_renderer.material;

		GameObject plow = null;
		if (GameState.m_collision_handler != null)
		{
			plow = GameState.m_collision_handler.m_plow_object;
		}
		
		Material plow_material = null;
		if (plow != null){
			plow_material = plow.renderer.material;
		}

		// i runs 10, 9, ..., -10: 21 values, each held for 0.2 seconds.
		for (float i = 10f;i >= -10;i -= 1){
			float color_value = i * .1f;	
			Color new_color = new Color(color_value, color_value, color_value);
			if (plow_material!=null)
			{
				plow_material.color = new_color;
			}
			machine_mat_a.color = new_color;
			machine_mat_b.color = new_color;			
			left_wall_material.color = new_color;
			right_wall_material.color = new_color;
			yield return new WaitForSeconds(.2f);
		}
	}
	
	/// <summary>
	/// Mirror of MakeMachineDark, stepping from -1 up to 1 and holding each value for 0.05 seconds.
	/// </summary>
	private IEnumerator MakeMachineBrightAgain(  )
	{
		Material machine_mat_a= machine_renderer.materials[0];
		Material machine_mat_b = machine_renderer.materials[1];
		Material left_wall_material = left_wall_renderer.material;
		Material right_wall_material = right_wall_renderer.material;
		
		
		GameObject plow = null;
		if (GameState.m_collision_handler != null)
		{
			plow = GameState.m_collision_handler.m_plow_object;
		}
		
		Material plow_material = null;
		if (plow != null){
			plow_material = plow.renderer.material;
		}
		// The last value, 1, leaves the materials white.
		for (float i = -10f;i <= 10f;i += 1){
			float color_value = i * .1f;	
			Color new_color = new Color(color_value, color_value, color_value);
			
			if (plow_material!=null)
			{
				plow_material.color = new_color;
			}
			machine_mat_a.color = new_color;
			machine_mat_b.color = new_color;
			left_wall_material.color = new_color;
			right_wall_material.color = new_color;
			yield return new WaitForSeconds(.05f);
		}
	}
	
	public virtual void Main()
	{
	}
}
