/*
 * Collects per-event string parameters on an instance and sends them with Metrics.track_event,
 * emptying them after each send unless a caller turns that off. Static setters keep the coin
 * balance and player level in a table shared by all instances. That table goes to ABTestManager on
 * every advance_state call.
 */
using System.Collections.Generic;

public class MetricsJavascriptInformationConverter
{
	/// <summary>
	/// The first value added for a key is kept; a later add with the same key is ignored.
	/// </summary>
	private Dictionary<string, string> optional_params = new Dictionary<string, string>();
	/// <summary>
	/// Applies to every later send until changed, and only the three-argument add_param changes it.
	/// </summary>
	private bool m_clear_params_after_event = true;

	public MetricsJavascriptInformationConverter()
	{
	}

	/// <summary>
	/// Values are boxed ints stored under the keys below.
	/// </summary>
	static Dictionary<string, object> s_global_params = new Dictionary<string, object>();

	// Available Metrics Params
	private static string PLAYER_LEVEL_KEY			= "Level";
	private static string COIN_BALANCE_KEY			= "CoinBalance";

	private static string s_machine_name			= string.Empty;

	// Static Functions
	public static void advance_state(string new_state)
	{
		ABTestManager.advance_to_state(new_state, s_global_params);
	}
	
	public static void set_machine_name(string machine_name)
	{
		s_machine_name = machine_name;
	}

	public static void set_coin_balance(int coin_balance)
	{
		s_global_params[COIN_BALANCE_KEY] = coin_balance; 
	}

	public static void set_player_level(int level)
	{
		s_global_params[PLAYER_LEVEL_KEY] = level; 
		// Cast to byte for Metrics, so levels above 255 wrap; for example, 300 becomes 44.
		Metrics.set_global_event_level((byte)level);
	}
	
	public void add_param(string key, string val)
	{
		if (!optional_params.ContainsKey(key))
		{
			optional_params.Add(key, val);
		}
	}
	
	public void add_param(string key, string val, bool clear_params_after_event)
	{
		if (!optional_params.ContainsKey(key))
		{
			optional_params.Add(key, val);
		}
		// Set even when the key already exists and the value was not added.
		m_clear_params_after_event = clear_params_after_event;
	}
	
	public void clear_params()
	{
		optional_params.Clear();
	}

	public void track_event(string name, string st1, string st2, string st3, int val)
	{
		Metrics.track_event(new MetricEventData(name, st1, st2, st3, val, optional_params));
		if(m_clear_params_after_event)
		{
			optional_params.Clear();
		}
	}

	public void track_event(string name, string st1, string st2, string st3)
	{
		Metrics.track_event(new MetricEventData(name, st1, st2, st3, optional_params));
		if(m_clear_params_after_event)
		{
			optional_params.Clear();
		}
	}

	/// <summary>
	/// A four-argument call binds to the next overload rather than using the -1 default, because C#
	/// prefers the method that needs no defaults.
	/// </summary>
	public void send_events_multi(string name, string st1, string st2, string st3, int val = -1)
	{
		track_event(name, st1, st2, st3, val);
	}

	public void send_events_multi(string name, string st1, string st2, string st3)
	{
		track_event(name, st1, st2, st3);
	}
}
