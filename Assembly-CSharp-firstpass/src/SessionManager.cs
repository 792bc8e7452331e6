/*
 * Counts play sessions and passes the engine's pause, resume and quit callbacks on as static
 * events. The count is stored in PlayerPrefs. It goes up once when the singleton object is first
 * created and again on each resume that starts a new session. A static flag decides whether a
 * resume starts a new session, and it is reset to true after every resume. By default every pause
 * and resume therefore counts, unless set_start_new_session_on_resume(false) is called before it.
 * The object is created on first use and shared by name with NetworkStateManager.
 */
using UnityEngine;
using System;

/// <summary>
/// Manages settings and updates about the player's sessions.
/// </summary>
public class SessionManager : MonoBehaviour {
	#region Constants
	//==============================================================================
	// CONSTANTS
	//==============================================================================
	private const string SESSION_OBJECT_NAME = "SessionManager";
	/// <summary>
	/// PlayerPrefs key for the running total; it persists between launches, so the count covers all
	/// of them.
	/// </summary>
	private const string SESSION_NUMBER_PLAYER_PREF = "Sessions:num_played";
	#endregion

	#region Member Variables
	//==============================================================================
	// MEMBERS
	//==============================================================================
	private static bool s_start_new_session_on_next_resume = true;
	/// <summary>
	/// Set on first access to Instance; any static event subscription or count query creates it.
	/// </summary>
	private static SessionManager s_instance;
	/// <summary>
	/// Cached copy of the stored total, filled in by increment_session_played.
	/// </summary>
	private int m_num_sessions;

	//==============================================================================
	// EVENTS
	//==============================================================================
	private event Action<bool> on_application_pause_event; 
	private event Action<bool> on_application_resume_event; 
	private event Action on_application_quit_event;
	#endregion

	#region Public Functions
	//==============================================================================
	// PUBLIC METHODS
	//==============================================================================
	/// <summary>
	/// Occurs when there an applicaiton pause event.
	/// bool indicates if a new session will be started on next resume
	/// </summary>
	public static event Action<bool> OnApplicationPauseEvent {
		// Adding a handler creates the manager on first use, and that creation itself counts a
		// session.
		add {
			Instance.on_application_pause_event += value;
		} remove {
			Instance.on_application_pause_event -= value;
		}
	}
	/// <summary>
	/// Occurs when there an applicaiton resume event.
	/// bool indicates if a new session is started on this resume
	/// </summary>
	public static event Action<bool> OnApplicationResumeEvent {
		add {
			Instance.on_application_resume_event += value;
		} remove {
			Instance.on_application_resume_event -= value;
		}
	}
	/// <summary>
	/// Occurs when there an applicaiton quit.
	/// </summary>
	public static event Action OnApplicationQuitEvent {
		add {
			Instance.on_application_quit_event += value;
		} remove {
			Instance.on_application_quit_event -= value;
		}
	}
	#endregion

	#region Properties
	//============================================================================
	// PROPERTIES
	//============================================================================
	/// <summary>
	/// Singleton access used to create this manager if it doesn't exist yet, and safe check
	/// to see if the instance related was destroyed.
	/// </summary>
	/// <value>The instance.</value>
	private static SessionManager Instance {
		get {
			if(s_instance == null) {
				GameObject manager_object = GameObject.Find(SESSION_OBJECT_NAME);
				if(manager_object == null) {
					manager_object = new GameObject(SESSION_OBJECT_NAME);
				}
				
				s_instance = manager_object.GetComponent<SessionManager>();
				if(s_instance == null) {
					s_instance = manager_object.AddComponent<SessionManager>();
				}

				// s_instance is assigned before this call, so the Instance lookups inside it
				// return the new object instead of recursing; the launch's first session is
				// counted here, not by a resume.
				increment_session_played();

				DontDestroyOnLoad(manager_object);
			}

			return s_instance;
		}
	}
	#endregion

	#region Static Functions
	/// <summary>
	/// Sets whether we start a new session on the next resume FORCEFULLY.
	/// In case we need to start a new session but we aren't actually resuming,
	/// for instance, starting the app after a push notification has already launched it,
	/// IE a LocalNotificationCallback happening during the Unity Start() cycle.
	/// </summary>
	/// <param name="new_session_on_resume">If set to <c>true</c> new_session on resume.</param>
	public static void set_start_new_session_on_resume(bool new_session_on_resume) {
		// Lets a caller suppress or force counting on the next resume; after that resume the flag
		// goes back to true.
		s_start_new_session_on_next_resume = new_session_on_resume;
	}
	#endregion

	#region UNITY FUNCTIONS
	//============================================================================
	// UNITY FUNCTIONS
	//============================================================================

	/// <summary>
	/// Event handler for OnApplicationPause.  We use this to track sessions more properly on a mobile platform.
	/// In cases of pause, we fire our own local event that anyone can hook into.
	/// </summary>
	/// <param name="paused">If set to <c>true</c> paused.</param>
	private void OnApplicationPause(bool paused) {
		if (paused) {
			if (on_application_pause_event != null) {
				// Handlers see the flag as it stands at pause time; a call to
				// set_start_new_session_on_resume can still change it before the resume.
				on_application_pause_event(s_start_new_session_on_next_resume);
			}
		} 
		else {
			// Read before the reset, so this resume uses the flag's current value.
			bool started_new_session = s_start_new_session_on_next_resume;

			s_start_new_session_on_next_resume = true;   // always reset to true on a pause/resume event

			if (started_new_session) {
				// Counting happens before the handlers run, so get_num_sessions_played already
				// includes the new session inside them.
				increment_session_played();
			}

			if (on_application_resume_event != null) {
				on_application_resume_event(started_new_session);
			}
		}
	}

	private void OnApplicationQuit() {
		if (on_application_quit_event != null) {
			on_application_quit_event();
		}
	}
	#endregion

	#region DANGER: DO NOT USE THESE! HOLY ANTI-PATTERN, BATMAN!
	//============================================================================
	// DANGER ZONE
	//============================================================================
	public static int get_num_sessions_played()
	{
		// Instance already counts a session when it creates the object, so this fallback only
		// fires if the cached value is somehow zero or less.
		if (Instance.m_num_sessions <= 0) {
			increment_session_played();
		}
		
		return Instance.m_num_sessions;
	}
	
	private static void increment_session_played()
	{
		// Reads the stored total and writes back one more, e.g. a stored 4 makes both the cache
		// and PlayerPrefs 5.
		Instance.m_num_sessions = PlayerPrefs.GetInt(SESSION_NUMBER_PLAYER_PREF, 0) + 1;
		PlayerPrefs.SetInt(SESSION_NUMBER_PLAYER_PREF, Instance.m_num_sessions);
	}
	#endregion
}
