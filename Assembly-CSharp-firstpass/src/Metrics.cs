/*
 * Sends custom and revenue events from a single persistent MetricsManager object to the Kontagent
 * binding, and also forwards custom events to ABTestManager. initialize must be called first: it
 * starts the session and subscribes the quit, pause, resume and connectivity handlers. Those
 * handlers save the offline-queue count to PlayerPrefs and the aggregate buffer to an XML file,
 * and Start loads both back. Each send first checks for an advertiser ID and the queue cap, then
 * builds parameters in reused buffer dictionaries, merging in any global data and level.
 * track_aggregate_event adds repeated values together in the buffer and sends one event whenever
 * the total reaches the limit.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;

public class Metrics : MonoBehaviour
{
    const string AGGREGATE_EVENT_BUFFER_FILE_PATH = "/AggregateEventBuffer.dat";
    const string MANAGER_OBJECT_NAME = "MetricsManager";
	const int DEFAULT_OFFLINE_QUEUE_SIZE = 1000;
	/// <summary>
	/// JSON for extra data must be shorter than this; at 2000 characters or more the parameter
	/// builders return null.
	/// </summary>
	const int MAX_ADDITIONAL_DATA_CHAR_SIZE = 2000; // a little under 1/2 the block size
	const string OFFLINE_QUEUE_COUNT_KEY = "METRICS_OFFLINE_QUEUE_COUNT";
    public const int EVENT_TYPE_STRING_MAX_LENGTH = 32;

	/// <summary>
	/// Counts events sent while the device is offline, so sending can stop once the SDK's offline
	/// queue is close to full. It persists across runs through OFFLINE_QUEUE_COUNT_KEY.
	/// </summary>
	int m_queued_event_count;
    string m_cached_advertiser_id;
    Dictionary<string, string> m_global_event_data = new Dictionary<string, string>();
    /// <summary>
    /// int.MaxValue means no level is set, and then the "l" and "Level" parameters are left out.
    /// </summary>
    int m_global_event_level_parameter = int.MaxValue;
    /// <summary>
    /// A cached JSON form of m_global_event_data, rebuilt only when global data changes, so that
    /// each event does not serialize it again.
    /// </summary>
    string m_global_event_data_json_string = string.Empty;
    /// <summary>
    /// These three buffers are cleared and refilled on every build and returned by reference. A
    /// caller must finish using the returned dictionary before the next event is built.
    /// </summary>
    Dictionary<string, string> m_optional_metric_parameter_buffer = new Dictionary<string, string>();
    Dictionary<string, string> m_optional_revenue_parameter_buffer = new Dictionary<string, string>();
    Dictionary<string, object> m_optional_abtest_parameter_buffer = new Dictionary<string, object>();
    /// <summary>
    /// Keys use reference identity, because MetricEventData does not override Equals or
    /// GetHashCode. Matching events are therefore found by a linear CompareTo search, not by key
    /// lookup.
    /// </summary>
    SerializableDictionary<MetricEventData, int> m_aggregate_event_buffer = new SerializableDictionary<MetricEventData, int>();
    bool m_initialized;

    #region Instance

    static Metrics s_instance = null;

    /// <summary>
    /// Lazily finds or creates the MetricsManager GameObject, attaches the component if it is
    /// missing, and marks the object DontDestroyOnLoad so that buffers and handlers survive scene
    /// changes.
    /// </summary>
    public static Metrics Instance
    {
        get
        {
            if (s_instance == null)
            {
                var manager_object = GameObject.Find(MANAGER_OBJECT_NAME);
                if (manager_object == null)
                {
                    manager_object = new GameObject(MANAGER_OBJECT_NAME);
                }
                s_instance = manager_object.GetComponent<Metrics>();
                if (s_instance == null)
                {
                    s_instance = manager_object.AddComponent<Metrics>();
                }
                GameObject.DontDestroyOnLoad(manager_object);
            }
            return s_instance;
        }
    }

	/// <summary>
	/// Restores the offline count and the aggregate buffer that the quit and pause handlers saved.
	/// </summary>
	void Start()
	{
		m_queued_event_count = PlayerPrefs.GetInt(OFFLINE_QUEUE_COUNT_KEY, 0);
        load_aggregate_event_buffer();
	}

    void on_application_quit_listener()
    {
        PlayerPrefs.SetInt(OFFLINE_QUEUE_COUNT_KEY, m_queued_event_count);
        save_aggregate_event_buffer();            
        if(!Application.isEditor)
        {
            KontagentBinding.stopSession();
        }
    }   
    /// <summary>
    /// Saves state on every pause, because a paused mobile app may be killed without a quit
    /// callback. The session is stopped only when SessionManager asks for it.
    /// </summary>
    void on_application_pause_listener(bool end_session)
    {
        PlayerPrefs.SetInt(OFFLINE_QUEUE_COUNT_KEY, m_queued_event_count);            
        save_aggregate_event_buffer();            
        if (end_session && !Application.isEditor)
        {
            KontagentBinding.stopSession();
        }
    }
    /// <summary>
    /// Picks the QA key for debug builds and the production key otherwise, the same choice
    /// initialize makes, and reuses the advertiser ID cached there.
    /// </summary>
    void on_application_resume_listener(bool start_new_session)
    {
        if (start_new_session && !Application.isEditor)
        {
            var key = Debug.isDebugBuild ? 
                AppIDs.get_string_id(ValidAppIDs.KontagentQAKey) :
                AppIDs.get_string_id(ValidAppIDs.KontagentProductionKey);
            KontagentBinding.startSession(key, false, null, false, null, null, m_cached_advertiser_id);
        }
    }
    /// <summary>
    /// On reconnecting the counter returns to zero, since the queued events are taken as sent.
    /// </summary>
    void on_connected_event_listener(bool connected)
	{
		if(connected)
		{
			m_queued_event_count = 0;
		}
	}

	#endregion
	#region Serialization

    /// <summary>
    /// Must run before sessions are resumed, because it caches the advertiser ID used by
    /// on_application_resume_listener and registers all the lifecycle handlers. Calling it again
    /// subscribes the handlers again, so each one would then run more than once per event.
    /// </summary>
    public static void initialize(string ad_id, bool new_player)
    {
        // initialize kontagent
        var key = Debug.isDebugBuild ?
            AppIDs.get_string_id(ValidAppIDs.KontagentQAKey) :
            AppIDs.get_string_id(ValidAppIDs.KontagentProductionKey);
        Instance.m_cached_advertiser_id = ad_id;
        if (!Application.isEditor)
        {
            KontagentBinding.startSession(
                key,
                false,
                null,
                new_player,
                null,
                null,
                ad_id,
                AppIDs.FacebookID,
                true);
        }
        SessionManager.OnApplicationQuitEvent += Instance.on_application_quit_listener;
        SessionManager.OnApplicationPauseEvent += Instance.on_application_pause_listener;
        SessionManager.OnApplicationResumeEvent += Instance.on_application_resume_listener;
        NetworkStateManager.OnConnectedEvent += Instance.on_connected_event_listener;

        // set debug configs
        if(!Application.isEditor)
        {
            KontagentBinding.disableDebug();
            // Sets the SDK's offline queue to 1000. can_send_event stops at 999 queued events, so
            // local counting ends just below this size.
            KontagentBinding.changeMaxQueueSizeForSessionApiKey(DEFAULT_OFFLINE_QUEUE_SIZE, key);
        }

        // set device configs after starting session
        var device_info = new Dictionary<string, string>();
        device_info.Add("v_maj", AppInfo.Instance.Version.ToString());

        if (!Application.isEditor)
        {
            KontagentBinding.sendDeviceInformation(device_info);
        }

        Instance.m_initialized = true;
    }

    /// <summary>
    /// Any read or parse error is swallowed. If the file is missing, unreadable or of another type,
    /// the buffer falls back to a new empty dictionary, because the `as` cast yields null for the
    /// wrong type.
    /// </summary>
    void load_aggregate_event_buffer()
    {
        // try and deserialize file
        try
        {
            var file_path = get_aggregate_event_buffer_file_path();
            if (File.Exists(file_path))
            {
                var serializer = new XmlSerializer(typeof(SerializableDictionary<MetricEventData, int>));
                using(var file = new FileStream(file_path, FileMode.Open))
                {
	                m_aggregate_event_buffer = serializer.Deserialize(file) as SerializableDictionary<MetricEventData, int>;
                }
            }
        }
        catch
        {
            // if file doesn't exist or write permissions aren't there, just silently fail
        }
        // if deserialization didn't work, instantiate the object
        if (m_aggregate_event_buffer == null)
        {
            m_aggregate_event_buffer = new SerializableDictionary<MetricEventData, int>();
        }
    }

    void save_aggregate_event_buffer()
    {
        // serialize dictionary object
        var file_path = get_aggregate_event_buffer_file_path();
	    var file_mode = FileMode.Create;
        if (File.Exists(file_path))
        {
            file_mode = FileMode.Truncate;
        }
	    var serializer = new XmlSerializer(typeof(SerializableDictionary<MetricEventData, int>));
	    using(var file = new FileStream(file_path, file_mode))
	    {
	        serializer.Serialize(file, m_aggregate_event_buffer);
	    }
    }

    string get_aggregate_event_buffer_file_path()
    {
        return Application.persistentDataPath + AGGREGATE_EVENT_BUFFER_FILE_PATH;
    }
    #endregion

	#region Kontagent Tracking

	/// <summary>
	/// Events stop once 999 have been queued offline. Only on_connected_event_listener lowers the
	/// count again.
	/// </summary>
	bool can_send_event()
	{
        return m_queued_event_count < 999;
	}

	/// <summary>
	/// Only events sent while disconnected are counted; events sent online pass straight through.
	/// </summary>
	void increment_offline_queue_count()
	{
		if(!NetworkStateManager.isConnected)
		{
			++m_queued_event_count;
		}
	}

	/// <summary>
	/// The type tags are nested, so a lower tag is sent only if every higher one is set. For
	/// example, Primary "shop", Secondary "" and Tertiary "gem" gives just st1=shop.
	/// </summary>
	Dictionary<string, string> build_optional_metric_parameters(MetricEventData event_data)
	{
        m_optional_metric_parameter_buffer.Clear();

		if(event_data.PrimaryType != string.Empty)
		{
            m_optional_metric_parameter_buffer["st1"] = event_data.PrimaryType;
            if (event_data.SecondaryType != string.Empty)
            {
                m_optional_metric_parameter_buffer["st2"] = event_data.SecondaryType;
                if (event_data.TertiaryType != string.Empty)
                {
                    m_optional_metric_parameter_buffer["st3"] = event_data.TertiaryType;
                }
            }
        }
		if(event_data.Value != int.MaxValue)
		{
            m_optional_metric_parameter_buffer["v"] = "" + event_data.Value;
		}
        if (m_global_event_level_parameter != int.MaxValue)
        {
            m_optional_metric_parameter_buffer["l"] = "" + m_global_event_level_parameter;
        }

        // code to merge "additional_data"
        // and "m_global_event_data json string"
        // final string is optimistically...
        // {"key1":"value1", "key2":"value2", ...}
        string final_event_data = m_global_event_data_json_string;
        if (event_data.AdditionalData != null)
        {
            if (event_data.AdditionalData.Count > 0)
            {
                if (m_global_event_data.Count > 0)
                {
                    // merged_data is the event's own dictionary, so the global keys are added to
                    // it and stay there after this call. On a duplicate key the event's value is
                    // kept and the global value is skipped.
                    Dictionary<string, string> merged_data = event_data.AdditionalData;
                    foreach (var item in m_global_event_data)
                    {
                        if (!merged_data.ContainsKey(item.Key))
                        {
                            merged_data.Add(item.Key, item.Value);
                        }
                        else
                        {
                            Debug.LogError("Data collision on incoming additional data '" + item.Key + "', '" + item.Value + "', incoming data will overwrite global data. KEEP THIS IN MIND IF YOU'RE SETTING GLOBAL DATA KEYS YOURSELF!");
                        }
                    }
                    final_event_data = merged_data.to_json();
                }
                else
                {
                    final_event_data = event_data.AdditionalData.to_json();
                }
            }
        }

        if (final_event_data != string.Empty)
        {
            // For example, a 2000-character JSON string already fails this check, because the
            // limit is exclusive.
            if (final_event_data.Length >= MAX_ADDITIONAL_DATA_CHAR_SIZE)
            {
                Debug.LogError("Additional data size is over 2000 characters, metric should be discarded!\nData: " + final_event_data);
                return null;
            }
            m_optional_metric_parameter_buffer["data"] = final_event_data;
        }

        // Returns null only when the event is to be discarded; the sender passes an empty set on as null.
        return m_optional_metric_parameter_buffer;
	}

    /// <summary>
    /// Adds each tag that is set in order, each followed by a colon, before the event name. Primary
    /// "shop", Secondary "gems" and name "buy" give "shop:gems:buy". As in the parameter builder, a
    /// lower tag is skipped when a higher one is empty.
    /// </summary>
    string build_full_event_name(MetricEventData event_data)
    {
        string event_name = string.Empty;
        if (event_data.PrimaryType != string.Empty)
        {
            event_name += event_data.PrimaryType + ":";
            if (event_data.SecondaryType != string.Empty)
            {
                event_name += event_data.SecondaryType + ":";
                if (event_data.TertiaryType != string.Empty)
                {
                    event_name += event_data.TertiaryType + ":";
                }
            }
        }
        event_name += event_data.EventName;
        return event_name;
    }

    /// <summary>
    /// Fills keys in priority order: Value and Level first, then the event's extra data, then the
    /// global data. A key already present is never overwritten, so an event key beats a global key
    /// of the same name.
    /// </summary>
    Dictionary<string, object> build_optional_ab_test_parameters(MetricEventData event_data)
	{
        m_optional_abtest_parameter_buffer.Clear();

        if (event_data.Value != int.MaxValue)
		{
            m_optional_abtest_parameter_buffer["Value"] = event_data.Value;
		}
        if (m_global_event_level_parameter != int.MaxValue)
		{
            m_optional_abtest_parameter_buffer["Level"] = m_global_event_level_parameter;
		}
        if (event_data.AdditionalData != null)
        {
            if (event_data.AdditionalData.Count > 0)
            {
                double numeric_value = 0;
                foreach (var item in event_data.AdditionalData)
                {
                    if (!m_optional_abtest_parameter_buffer.ContainsKey(item.Key))
                    {
                        // Numeric strings are sent as doubles, so "5" becomes 5.0 and "abc" stays
                        // a string. The same rule applies to global data below.
                        if (double.TryParse(item.Value, out numeric_value))
                        {
                            m_optional_abtest_parameter_buffer.Add(item.Key, numeric_value);
                        }
                        else
                        {
                            m_optional_abtest_parameter_buffer.Add(item.Key, item.Value);
                        }
                    }
                }
            }
        }
        if (m_global_event_data.Count > 0)
        {
            double numeric_value = 0;
            foreach (var item in m_global_event_data)
            {
                if (!m_optional_abtest_parameter_buffer.ContainsKey(item.Key))
                {
                    if (double.TryParse(item.Value, out numeric_value))
                    {
                        m_optional_abtest_parameter_buffer.Add(item.Key, numeric_value);
                    }
                    else
                    {
                        m_optional_abtest_parameter_buffer.Add(item.Key, item.Value);
                    }
                }
            }
        }

        return m_optional_abtest_parameter_buffer.Count > 0 ? m_optional_abtest_parameter_buffer : null;
    }

	/// <summary>
	/// Events are dropped without a message until an advertiser ID exists, or while the offline cap
	/// is reached. The queue count still rises in the editor, where nothing is actually sent.
	/// </summary>
	void send_metric_event(MetricEventData event_data)
	{
		if(!DeviceUtilities.IsAdvertiserIDObtained)
		{
			return;
		}

		if(!can_send_event())
		{
			return;
		}

		Dictionary<string, string> optional_metric_parameters = build_optional_metric_parameters(event_data);
		if(optional_metric_parameters == null)
		{
			return;
		}
		increment_offline_queue_count();

		// KT tracking
		if(!Application.isEditor)
		{
			KontagentBinding.customEvent(event_data.EventName, optional_metric_parameters.Count > 0 ? optional_metric_parameters : null);

            // AB tracking
            if (!ABTestManager.Initialized)
            {
                return;
            }

			string full_event_name = build_full_event_name(event_data);
            Dictionary<string, object> optional_ab_test_parameters = build_optional_ab_test_parameters(event_data);
            ABTestManager.track_event(full_event_name, optional_ab_test_parameters);
        }
    }

	/// <summary>
	/// "tu" is always present: the transaction type name in lower case, so Direct becomes "direct".
	/// Extra data is converted to JSON whenever it is non-null, even when it is empty.
	/// </summary>
	Dictionary<string, string> build_optional_revenue_parameters(RevenueEventData event_data)
	{
        m_optional_revenue_parameter_buffer.Clear();
        m_optional_revenue_parameter_buffer["tu"] = event_data.RevenueType.ToString().ToLower();

        if (event_data.AdditionalData != null)
        {
            string final_event_data = event_data.AdditionalData.to_json();

            if (final_event_data.Length >= MAX_ADDITIONAL_DATA_CHAR_SIZE)
            {
                return null;
            }
            m_optional_revenue_parameter_buffer["data"] = final_event_data;
        }
        return m_optional_revenue_parameter_buffer;
	}

	/// <summary>
	/// Uses the same gates and counting as send_metric_event; revenue events are not forwarded to
	/// ABTestManager.
	/// </summary>
	void send_revenue_event(RevenueEventData event_data)
	{
		if(!DeviceUtilities.IsAdvertiserIDObtained)
		{
			return;
		}

		if(!can_send_event())
		{
			return;
		}

		Dictionary<string, string> optional_revenue_parameters = build_optional_revenue_parameters(event_data);
		if(optional_revenue_parameters == null)
		{
			return;
		}
		increment_offline_queue_count();

		// KT tracking
		if(!Application.isEditor)
		{
			KontagentBinding.revenueTracking(event_data.RevenueAmount, optional_revenue_parameters);
		}
	}

	#endregion

    #region Public Methods

    public static void track_event(RevenueEventData event_data)
    {
        Instance.send_revenue_event(event_data);
    }

    public static void track_event(MetricEventData event_data)
    {
        Instance.send_metric_event(event_data);
    }

    /// <summary>
    /// The int stored in the dictionary is only the last limit passed in. The threshold test uses
    /// the key's own Value. When the event is new, the caller's object becomes the key and is
    /// changed later, so it should not be reused.
    /// </summary>
    public static void track_aggregate_event(MetricEventData event_data, int aggregate_limit)
    {
	    var inst = Instance;
        // check to see if this event is contained within the dictionary
        // if it is, get the dictionary instance of the event to increment
        // event count, otherwise insert the event and use it's object reference
        MetricEventData event_data_instance = null;
	    foreach(var key in inst.m_aggregate_event_buffer.Keys)
	    {
            if(key.CompareTo(event_data) != 0)
            {
            }
            else
            {
                event_data_instance = key;
	            break;
            }
	    }
        if(event_data_instance != null)
        {
            // The new value is added to the buffered total, and the latest extra data replaces the
            // earlier data.
            event_data_instance.Value += event_data.Value;
            event_data_instance.AdditionalData = event_data.AdditionalData;
            inst.m_aggregate_event_buffer[event_data_instance] = aggregate_limit;
        }
        else
        {
            inst.m_aggregate_event_buffer[event_data] = aggregate_limit;
            event_data_instance = event_data;
        }
        // if the value in the key's object is over the aggregate limit
        // track that event, and remove the excess value from the object
        // if the resulting value is 0, remove it from the dictionary
        if (event_data_instance.Value >= aggregate_limit)
        {
            int value = event_data_instance.Value;
            event_data_instance.Value = aggregate_limit;
            track_event(event_data_instance);
            if (value == aggregate_limit)
            {
                inst.m_aggregate_event_buffer.Remove(event_data_instance);
            }
            else
            {
                event_data_instance.Value = value - aggregate_limit;
            }
        }
	}

    public static void dump_aggregate_events_to_log()
    {
        foreach(MetricEventData metric_event in Instance.m_aggregate_event_buffer.Keys)
        {
        }
    }
	
	/// <summary>
	/// Setting an existing key replaces its value, and the cached JSON is rebuilt right away so
	/// that every later event carries it.
	/// </summary>
	public static void add_global_event_data(string key, string data)
	{
	    Instance.m_global_event_data[key] = data;
        Instance.m_global_event_data_json_string = Instance.m_global_event_data.to_json();
	}

	/// <summary>
	/// Clears the cache to string.Empty when no keys remain, so the "data" parameter is left out
	/// instead of sending an empty JSON object.
	/// </summary>
	public static void remove_global_event_data(string key)
	{
		Instance.m_global_event_data.Remove(key);
		if(Instance.m_global_event_data.Count == 0)
		{
			Instance.m_global_event_data_json_string = string.Empty;
		}
        else
        {
            Instance.m_global_event_data_json_string = Instance.m_global_event_data.to_json();
        }
    }

	/// <summary>
	/// The byte parameter limits the level to 0–255, so it can never equal the int.MaxValue "unset"
	/// sentinel.
	/// </summary>
	public static void set_global_event_level(byte level)
	{
        Instance.m_global_event_level_parameter = level;
	}

	public static void reset_global_event_level()
	{
        Instance.m_global_event_level_parameter = int.MaxValue;
	}

	#endregion
}
