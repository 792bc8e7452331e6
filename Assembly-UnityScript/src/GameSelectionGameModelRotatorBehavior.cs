/*
 * Rotates a ring of game-scene models about the y axis from swipes, snaps it to one of two
 * selection angles, and scales each model by its angle. Each frame Update runs input rotation,
 * then snapping, then scaling, then turns the models and the parent toward the main camera.
 * Releasing a touch sets a momentum and locks input. UpdateSnapSelection spins by that momentum
 * until y lands within MIN_X_TO_MOVE of 90 or 270, then zeroes it and unlocks. Start lays out the
 * models and restores the angle of the last game played.
 */
using UnityEngine;

[System.Serializable]
public class GameSelectionGameModelRotatorBehavior : MonoBehaviour {

	public GameObject[] gameSceneModels;
	/// <summary>
	/// Distance from the ring center at which SpaceOutGameSceneModels places each model in the
	/// local x-z plane.
	/// </summary>
	public float radius = 140.0f;
	public GameObject gameSelectionGUI;
	
	// Touch Information
	private Vector2  position_frame_before_last = new Vector2(0,0);
	private Vector2  position_last_frame = new Vector2(0,0);
	private Vector2  position_this_frame = new Vector2(0,0);
	
	private Vector2  direction_swiped = new Vector2(0,0); // This is the direction swiped by the user. post processed.
	private Vector2  original_position = new Vector2(0,0);
	/// <summary>
	/// Degrees of y rotation per pixel of horizontal drag: at 0.1 a 50 px drag turns 5 degrees.
	/// </summary>
	public float     pixel_to_gamespace_ratio = 0.1f;
	
	// Movement Control
	public float            m_scroll_speed = 25f;
	/// <summary>
	/// UpdateSnapSelection turns y by this times 0.3 each frame, so 25 gives 7.5 degrees a frame;
	/// zero means the ring is idle.
	/// </summary>
	private float           m_scrolling_momentum = 0;
	/// <summary>
	/// Set when a touch ends; while set, touches are ignored until the momentum reaches zero.
	/// </summary>
	private bool            m_movement_locked = false;
	/// <summary>
	/// Marks a touch that began in the lower 63% of the screen. Such a touch neither drags nor
	/// starts momentum, and the flag clears when it ends.
	/// </summary>
	private bool			m_invalid_input = false;
	
	// Minimum distance for movement to take place
	private float MIN_X_TO_MOVE;
	
	// Icon Positions (Constant)
	private float  JAPAN_ICON_POS_Y		 = 90;
	private float  CHINA_ICON_POS_Y      = 270;

	// Scaling for models in the scene	
	private float  MINIMUM_SCALE_SIZE    = 0.30f;
	private float  SCALE_MULTIPLIER    	 = 2f;
	
	public void Awake () {
		// 1/64 of the screen width, so 20 on a 1280 px screen. It is used as pixels for swipe
		// distance and as degrees for the snap window and the tap nudge.
		MIN_X_TO_MOVE = Screen.width * 0.015625f;
	}
	
	public void Start () {
		
		SpaceOutGameSceneModels();
		
		string last_game_played = sTools.Get_Pref("last_game_played", "unknown");
		
		// Only China and Japan have a stored angle; any other value keeps the Japan angle set by
		// SpaceOutGameSceneModels.
		if( last_game_played == "China" ) {
			Vector3 angles                         = transform.localEulerAngles;
			angles.y                               = CHINA_ICON_POS_Y;
			transform.localEulerAngles             = angles;
		}
		else if( last_game_played == "Japan" ) {
			Vector3 angles                         = transform.localEulerAngles;
			angles.y                               = JAPAN_ICON_POS_Y;
			transform.localEulerAngles             = angles;
		}
		else Debug.Log("Unknown game type or First Run.");
	}
	
	public void Update () {
		UpdateRotationFromUserInput();
		UpdateSnapSelection();
		UpdateScaleFromUserInput();
		
		OrientModelsTowardsCamera();

		// Forces local x and z back to zero, whatever the world-space rotation steps above left,
		// so the ring only turns about y.
		transform.localEulerAngles = new Vector3( 0.0f, transform.localEulerAngles.y, 0.0f );
	}
	
	// Called to Activate
	public void SpaceOutGameSceneModels () {
		// Equal slice in radians per model. With 4 models it is π/2, which places them at 0, 90,
		// 180 and 270 degrees around the ring.
		float slicePer = (2*Mathf.PI) / gameSceneModels.Length; 
		float count    = 0;
		
		foreach(GameObject gameSceneModel in gameSceneModels) {
			Vector3 model_position = gameSceneModel.transform.localPosition;
			model_position.x = radius * Mathf.Cos(count); 	
			model_position.z = radius * Mathf.Sin(count);
			gameSceneModel.transform.localPosition = model_position;
			count = count + slicePer;
			
			gameSceneModel.transform.localScale = new Vector3(1,1,1);
			
			if(count >= 2*Mathf.PI) break;
		}

		Vector3 rotation_angles = transform.rotation.eulerAngles;
		// The ring starts at the Japan angle, and Start then overrides it for China.
		rotation_angles.y = JAPAN_ICON_POS_Y;
		transform.rotation = Quaternion.Euler(rotation_angles);
	}
	
	public void OrientModelsTowardsCamera() {
		foreach(GameObject gameSceneModel in gameSceneModels) {
			gameSceneModel.transform.LookAt(Camera.main.transform);
		}
		
		// The parent also faces the camera, so the front of the ring stays toward the viewer.
		transform.parent.transform.LookAt(Camera.main.transform);		
	}
	
	public void UpdateRotationFromUserInput() {
		// Single Touch used to rotate display around y-axis
		if ( InputTools.Get_Touch_Count() > 0 && !m_movement_locked ) {
			Vector2 position_direction = new Vector2();
			// In the editor this Touch stays default, and InputTools reads mouse buttons instead
			// of its phase.
			Touch touch = new Touch();
	
			// handle getting new position
			position_frame_before_last	= position_last_frame;
			position_last_frame 		= position_this_frame;
			
			if(GameState.testing_in_editor) position_this_frame = (Vector2)Input.mousePosition;
			else {
				touch = Input.GetTouch(0);
				position_this_frame = touch.position;
			}
			
			// Handle touch Beginning
			if(InputTools.Phase_is_Began(touch)) {
				if(position_this_frame.y < Screen.height * 0.63f) m_invalid_input = true;
				original_position 		 	= position_this_frame;
				// Seeds the history so the next frame's delta is measured from where this touch
				// began, not from an earlier touch.
				position_frame_before_last	= position_last_frame;
				position_last_frame 		= position_this_frame;
			}
				
			// Rotate manually
			position_direction = position_this_frame - position_frame_before_last;
			
			if(!InputTools.Phase_is_Began(touch) && !m_invalid_input) {
				// Turns against the finger's x motion: dragging right 30 px at 0.1 lowers y by 3
				// degrees.
				transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y - position_direction.x * pixel_to_gamespace_ratio, 0);
			}
			
			// Handle Touch Ending
			if (InputTools.Phase_is_Ended(touch)) {
				GameSelectionGUIBehavior script = (GameSelectionGUIBehavior)gameSelectionGUI.GetComponent(typeof(GameSelectionGUIBehavior));
				script.timeSinceUserLastSwiped  = Time.time;

				direction_swiped = position_this_frame - original_position;
				// Locks input even for an invalid touch. With zero momentum, UpdateSnapSelection
				// unlocks it in the same frame.
				m_movement_locked = true;
				
				// Ignore touches that began outside the swipe area
				if(!m_invalid_input) {

					// Did the user's touch move enough to scroll it?
					if(Mathf.Abs(direction_swiped.x) < MIN_X_TO_MOVE*5) {
						// A tap shorter than 5×MIN_X_TO_MOVE (100 px at 1280 wide) nudges y by
						// 2×MIN_X_TO_MOVE degrees toward the tapped side and sets momentum the
						// same way. The 40-degree nudge moves y out of the ±20 snap window, so the
						// spin is not cancelled at once.
						if(position_this_frame.x > Screen.width/2) {
							transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y + MIN_X_TO_MOVE*2, 0);
							m_scrolling_momentum = -m_scroll_speed;
						}
						else {
							transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y - MIN_X_TO_MOVE*2, 0);
							m_scrolling_momentum = m_scroll_speed;
						}
					} else if (direction_swiped.x > 0) { // The user scrolled far enough to scroll this element.
						// Positive momentum lowers y each frame, matching the direction of a drag.
						m_scrolling_momentum = m_scroll_speed;
					} else if (direction_swiped.x < 0) {
						m_scrolling_momentum = -m_scroll_speed;
					}
				}
				
				m_invalid_input = false;
			}
		}
	}
	
	public void UpdateSnapSelection() {
		float snapMovementMultiplier = .3f;
		
		// Snaps only while locked after a release, so dragging through 90 or 270 does not stick.
		// With a window of ±20 the snap catches y in (70, 110), and steps of 7.5 degrees cannot
		// jump over it.
		if( transform.localEulerAngles.y > JAPAN_ICON_POS_Y - MIN_X_TO_MOVE && transform.localEulerAngles.y < JAPAN_ICON_POS_Y + MIN_X_TO_MOVE 
		    && m_movement_locked ) {
			Vector3 angles = transform.localEulerAngles;
			angles.y = JAPAN_ICON_POS_Y;
			transform.localEulerAngles   = angles;
			m_scrolling_momentum = 0;
		} else if ( transform.localEulerAngles.y > CHINA_ICON_POS_Y - MIN_X_TO_MOVE && transform.localEulerAngles.y < CHINA_ICON_POS_Y + MIN_X_TO_MOVE 
		    && m_movement_locked ) {
			Vector3 angles = transform.localEulerAngles;
			angles.y = CHINA_ICON_POS_Y;
			transform.localEulerAngles   = angles;
			m_scrolling_momentum = 0;
		}
		
		// Also unlocks when the momentum was already zero, as after an invalid touch.
		if( m_scrolling_momentum == 0 ) m_movement_locked = false;
		
		Vector3 rotation_angles = transform.rotation.eulerAngles;
		// Applies the momentum in world space; at zero this only rewrites the same rotation.
		rotation_angles.y = rotation_angles.y - m_scrolling_momentum*snapMovementMultiplier;
		transform.rotation               = Quaternion.Euler(rotation_angles);
	}

	public void UpdateScaleFromUserInput() {
		// Phase for the first model is half of y minus 45. At y = 270 that is 90, so |sin| = 1 and
		// the scale is (1 + 0.3) × 2 = 2.6. At y = 90 the phase is 0 and the scale is 0.6.
		float angle = transform.localEulerAngles.y * 0.5f - 45;
		float scaleForCurrentSelection = (Mathf.Abs(Mathf.Sin(angle*Mathf.Deg2Rad)) + MINIMUM_SCALE_SIZE)*SCALE_MULTIPLIER;
		
		foreach(GameObject gameSceneModel in gameSceneModels) {
			gameSceneModel.transform.localScale = new Vector3(scaleForCurrentSelection, scaleForCurrentSelection, scaleForCurrentSelection);

			// Each following model's phase grows by 180/count in integer division, 90 for 2
			// models. At y = 270 the second model gets sin 180 = 0, so its scale is 0.6. Phases
			// above 180 wrap by 180, which |sin| tolerates.
			angle += (180/gameSceneModels.Length);
			angle = angle <= 180 ? angle : angle - 180;
			scaleForCurrentSelection = (Mathf.Abs(Mathf.Sin(angle*Mathf.Deg2Rad)) + MINIMUM_SCALE_SIZE)*SCALE_MULTIPLIER;
		}
	}
}
