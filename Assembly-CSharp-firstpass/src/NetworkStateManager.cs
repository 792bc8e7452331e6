/*
 * Checks the device's reachability every ten seconds from a coroutine on a persistent game object.
 * It keeps the last result, raises an event when that result flips between online and offline, and
 * adds up the online time for the session. The object is created on first use of any static
 * member, and creation takes an immediate reading, so isConnected has a value before the first
 * scheduled check. It listens to SessionManager's resume event, which zeroes the online time when
 * a new session starts and triggers a fresh reading. Both managers use the same game object name,
 * so they share one object.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Manages settings and updates about the user's network state/connectivity.
/// </summary>
public class NetworkStateManager : MonoBehaviour {
	#region Constants
	//==============================================================================
	// CONSTANTS
	//==============================================================================
	private const string MANAGER_OBJECT_NAME = "SessionManager";
	/// <summary>
	/// This is both the check period and the unit of time credit: each check that finds the device
	/// online adds this many seconds.
	/// </summary>
	private const float CONTINUOUS_CONNECTION_TEST_INTERVAL_IN_SECONDS = 10.0f;
	#endregion

	#region Member Variables
	//==============================================================================
	// MEMBERS
	//==============================================================================
	private static NetworkStateManager s_instance = null;
	/// <summary>
	/// Grows only in steps of the check interval, so it is accurate to about ten seconds.
	/// </summary>
	private float m_seconds_connected_during = 0.0f;
	/// <summary>
	/// Starts false. The reading taken when the instance is created runs before any subscriber can
	/// be attached, so that first change is never reported.
	/// </summary>
	private bool m_is_connected = false;

	//==============================================================================
	// EVENTS
	//==============================================================================
	private Action<bool> on_connected_event;
	#endregion

	#region Public Functions
	//==============================================================================
	// PUBLIC METHODS
	//==============================================================================
	/// <summary>
	/// Occurs when there is a connected event.
	/// True indicates a connection, false means we lost it
	/// </summary>
	public static event Action<bool> OnConnectedEvent {
		// Subscribing through the static event creates the manager if it does not exist, and that
		// creation takes a reading.
		add {
			Instance.on_connected_event += value;
		}
		remove {
			Instance.on_connected_event -= value;
		}
	}
	#endregion

	#region Private Functions
	//============================================================================
	// PROPERTIES
	//============================================================================
	/// <summary>
	/// Singleton access used to create this manager if it doesn't exist yet, and safe check
	/// to see if the instance related was destroyed.
	/// </summary>
	/// <value>The instance.</value>
	private static NetworkStateManager Instance {
		get {
			if (s_instance == null) {
				// Reuses an existing object of this name, which SessionManager also creates, so
				// both managers sit on one object.
				GameObject manager_object = GameObject.Find(MANAGER_OBJECT_NAME);
				if (manager_object == null) {
					manager_object = new GameObject(MANAGER_OBJECT_NAME);
				}

				s_instance = manager_object.GetComponent<NetworkStateManager>();
				if (s_instance == null) {
					s_instance = manager_object.AddComponent<NetworkStateManager>();
				}

				// Keeps the object, and with it the checking coroutine, alive across scene loads.
				DontDestroyOnLoad(manager_object);
				// Takes a reading at once rather than waiting for Start and the first check.
				s_instance.check_connection_changed();
			}

			return s_instance;
		}
	}

	/// <summary>
	/// Returns true if the device have an internet access.
	/// </summary>
	public static bool isConnected {
		get {
			return Instance.m_is_connected;
		}
	}

	/// <summary>
	/// Gets the seconds connected during session.
	/// </summary>
	/// <value>The seconds connected during session.</value>
	public static float SecondsConnectedDuringSession { 
		get {
			return Instance.m_seconds_connected_during; 
		}
	}
	#endregion

	#region Unity Lifecycle Methods
	//============================================================================
	// UNITY FUNCTIONS
	//============================================================================
	private void Start() {
		// Subscribing here also creates SessionManager if it does not exist yet.
		SessionManager.OnApplicationResumeEvent += application_resume_event_listener;
		StartCoroutine(continuous_connection_test_coroutine());
	}
	#endregion

	#region Event Listeners
	//============================================================================
	// EVENT LISTENER
	//============================================================================
	private void check_connection_changed() {
		bool prev_val = m_is_connected;

		// is connected is TRUE when there is internet connectivity
		m_is_connected = (Application.internetReachability != NetworkReachability.NotReachable);

		// if we are listening for changes and our connection did change, fire off the messages
		if (on_connected_event != null && prev_val != m_is_connected) {
			on_connected_event.Invoke(m_is_connected);
		}
	}
	#endregion

	#region Coroutines
	/// <summary>
	/// Continuous connection test coroutine.
	/// Starting early in the game, this simple coroutine will loop infinitely once started
	/// to check for network connectivity every CONTINUOUS_CONNECTION_TEST_INTERVAL_IN_SECONDS.
	/// This coroutine should be used sparingly (workflows that need to know internet connection
	/// changes, asynchronous network tasks, etc.), but should be used in place of running a coroutine
	/// that just checks for network connectivity
	/// </summary>
	/// <returns>The connection test coroutine.</returns>
	private IEnumerator continuous_connection_test_coroutine() {
		while (true) {
			check_connection_changed();
			// Time is credited after the wait using the state read before it, so a connection lost
			// during an interval still earns the full ten seconds.
			yield return new WaitForSeconds(CONTINUOUS_CONNECTION_TEST_INTERVAL_IN_SECONDS);

			// track how long the player's been connected during a session
			m_seconds_connected_during += m_is_connected ? CONTINUOUS_CONNECTION_TEST_INTERVAL_IN_SECONDS : 0.0f;
		}
	}
	#endregion

	#region Session Manager Listener
	/// <summary>
	/// Occurs when the application resumes.  In here, we reset the connected time if a new
	/// session starts and check the connection again
	/// </summary>
	private void application_resume_event_listener(bool should_start_new_session) {
		// The flag comes from SessionManager and is true when this resume starts a new session.
		if (should_start_new_session) {
			m_seconds_connected_during = 0.0f;
		}

		// we will start the checking of connections at this point again
		check_connection_changed();
	}
	#endregion
}
