using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Controller than handles input in the game; allows for modular layered input (e.g. all Input objects take input, then dialog box objects, then GUI, etc)
/// </summary>
public class InputManager : MonoBehaviour
{
	private const float RAY_CAST_DISTANCE = 100f;
	private const string INPUT_MANAGER_NAME = "InputManager";

	/// <summary>
	/// Adds an input layer to the IInputLayer stack; the input manager will pass input to all objects in the list, and will not allow processing to pass to the next object if
	/// should_continue_processing returns false
	/// </summary>
	/// <param name="layer">Layer.</param>
	public static void add_input_layer( IInputLayer layer )
	{
		if ( !Instance.m_input_layers.Contains(layer) )
		{
			Instance.m_input_layers.Add(layer);
		}
	}

	/// <summary>
	/// Removes the input layer from the IInputLayer stack. Removal is often done separately from Game Objects being paused.
	/// </summary>
	/// <param name="layer">Layer.</param>
	public static void remove_input_layer( IInputLayer layer )
	{
		Instance.m_input_layers.Remove(layer);
	}
	

	/// <summary>
	/// Determines where the specified IInputLayer is contained in the list of other IInputLayers
	/// </summary>
	/// <returns><c>true</c> if the specified layer is contained in m_input_layers; otherwise, <c>false</c>.</returns>
	/// <param name="layer">Layer.</param>
	public static bool contains_input_layer( IInputLayer layer )
	{
		return Instance.m_input_layers.Contains(layer);
	}

	/// <summary>
	/// Simulates a single touch on the InputManager; it is processed together with the real touches of the next input pass
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="phase">Phase.</param>
	public static void simulate_touch(Vector2 position, TouchPhase phase)
	{
		TouchResult temp = new TouchResult();
		temp.ScreenTouchPosition = position;
		temp.Phase = phase;
		temp.TouchIndex = 0;
		Instance.m_simulated_touch = temp;
	}

	private TouchResult m_simulated_touch = null;

	private event Action<List<TouchResult>> on_touch_result_event = null;
	public static event Action<List<TouchResult>> OnTouchResultEvent 
	{
		add { Instance.on_touch_result_event += value; }
		remove { Instance.on_touch_result_event -= value; }
	}
	
	private List<IInputLayer> m_input_layers = new List<IInputLayer>();

	private static InputManager s_instance = null;
	private static InputManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject temp_go = GameObject.Find(INPUT_MANAGER_NAME);
				if (temp_go == null)
				{
					temp_go = new GameObject(INPUT_MANAGER_NAME);
				}
				
				s_instance = temp_go.GetComponent<InputManager>();
				if (s_instance == null)
				{
					s_instance = temp_go.AddComponent<InputManager>();
				}

				DontDestroyOnLoad(temp_go);
			}
			
			return s_instance;
		}
	}

	/// <summary>
	/// We process input AFTER everything has updated; in cases where we have a large number of buttons, we want to do the hit-testing after the juggling of the buttons
	/// has occurred so that we don't get a "ghost-hit" of a button that is in the process of being moved off-screen.
	/// </summary>
	private void LateUpdate()
	{
		TouchResult simulated_touch = m_simulated_touch;
		m_simulated_touch = null;
		process_input(simulated_touch);
	}

	private void process_input(TouchResult simulated_touch = null)
	{
		int touch_count = get_touch_count();
		if (touch_count == 0 && simulated_touch == null)
		{
			return;
		}

		List<TouchResult > touch_results = new List<TouchResult>();

		for (int idx = 0; idx < touch_count; idx++)
	    {
			TouchResult temp = new TouchResult();
			temp.TouchIndex = idx;
			temp.Phase = get_touch_phase(idx);
			temp.ScreenTouchPosition = get_touch_position(idx);

			touch_results.Add(temp);
	    }

		//Add any simulated touches for EXTRA JUICE!
		if (simulated_touch != null)
		{
			simulated_touch.TouchIndex = touch_count;
			touch_results.Add(simulated_touch);
		}

		foreach (IInputLayer temp_layer in m_input_layers)
		{
			if (!temp_layer.should_continue_processing(touch_results))
			{
				return;
			}
		}

		//we'll only do the collider test if we have someone to send the event to
		if (on_touch_result_event == null)
		{
			return;
		}

		foreach (TouchResult temp_result in touch_results)
		{
			float top_hit_depth = float.MinValue;

			foreach (Camera temp_camera in Camera.allCameras)
			{
				if (temp_camera.depth == top_hit_depth)
				{
					continue;
				}

				if (temp_camera.depth > top_hit_depth)
				{
					Ray temp_ray = temp_camera.ScreenPointToRay(temp_result.ScreenTouchPosition);
					RaycastHit result_hit;
					if (Physics.Raycast(temp_ray, out result_hit, RAY_CAST_DISTANCE, temp_camera.cullingMask))
					{
						top_hit_depth = temp_camera.depth;

						temp_result.RaycastCamera = temp_camera;
						temp_result.RaycastIntersectionPosition = result_hit.point;
						temp_result.TouchedObject = result_hit.collider.gameObject;
					}
				}
			}
		}

		on_touch_result_event(touch_results);
	}

	private Vector2 get_touch_position(int touch_index = 0)
	{
		Touch temp_touch = Input.GetTouch(touch_index);
		return (temp_touch.position);
	}

	private TouchPhase get_touch_phase(int touch_index = 0)
	{
		Touch temp_touch = Input.GetTouch(touch_index);
		return (temp_touch.phase);
	}

	private int get_touch_count()
	{
		return (Input.touchCount);
	}
}



/// <summary>
/// Simple data structure holding all relevant information from the touchscreen
/// </summary>
public class TouchResult
{
	public TouchResult()
	{
		reset();
	}

	/// <summary>
	/// Gets or sets the touched object (if it has a collider).
	/// </summary>
	/// <value>The touched object.</value>
	public GameObject TouchedObject { get; set; }

	/// <summary>
	/// Gets or sets the intersection position of the raycast in 3d space.
	/// </summary>
	/// <value>The raycast intersection position.</value>
	public Vector3 RaycastIntersectionPosition { get; set; }

	/// <summary>
	/// Gets or sets the raycast camera.
	/// </summary>
	/// <value>The raycast camera.</value>
	public Camera RaycastCamera { get; set; }
	
	/// <summary>
	/// Gets the position of the touch in screen space
	/// </summary>
	/// <value>The touch position.</value>
	public Vector2 ScreenTouchPosition { get; set; }
	
	/// <summary>
	/// Gets the phase for touch.
	/// </summary>
	/// <value>The phase.</value>
	public TouchPhase Phase { get; set; }

	private void reset()
	{
		TouchedObject = null;
		RaycastIntersectionPosition = Vector3.zero;
		RaycastCamera = null;
		ScreenTouchPosition = Vector2.zero;
		Phase = TouchPhase.Stationary;
		TouchIndex = -1;
	}

	/// <summary>
	/// Gets the index of the touch.
	/// </summary>
	/// <value>The index of the touch.</value>
	public int TouchIndex { get; set; }
}
