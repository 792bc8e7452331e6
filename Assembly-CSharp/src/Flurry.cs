/*
 * Opens an analytics session through FlurryAndroid on Start and keeps this object across scene
 * loads, ending the session when the application pauses and starting a new one when it resumes.
 */
using UnityEngine;

public class Flurry : MonoBehaviour {
	// Use this for initialization
	void Start () {
        start_session();
        DontDestroyOnLoad(this);
	}

    static void start_session() {
        FlurryAndroid.onStartSession("FLURRY_API_KEY");
    }

    static void end_session() {
        FlurryAndroid.onEndSession();
    }

    /// <summary>
    /// Unity calls this with true on pause and false on resume.
    /// </summary>
    void OnApplicationPause(bool pause) {
        if (pause) {
            end_session();
        } else {
            start_session();
        }
    }

    void log_event(string a_event) {
        FlurryAndroid.logEvent(a_event);
    }

    void log_error(string line, string description, string type) {
        FlurryAndroid.onError(line,description,type);
    }

    /// <summary>
    /// Sends one event carrying four fixed key-value pairs; Dictionary.Add would throw if a key
    /// repeated.
    /// </summary>
    void Log_List_Of_Stuff() {
        System.Collections.Generic.Dictionary<string, string> list = new System.Collections.Generic.Dictionary<string, string>();
        // Add the String key-value pairs.
        list.Add("akey1", "value1");
        list.Add("bkey2", "value2");
        list.Add("ckey3", "value3");
        list.Add("dkey4", "value4");

        // Log the event with the params/map.
        FlurryAndroid.logEvent("EventWithParams", list);
    }

}
