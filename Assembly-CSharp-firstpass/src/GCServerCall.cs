using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// A call to the game's server. Connect posts m_server_data as JSON to BaseUrl through WWWHttpCall; the server
/// answers with a JSON object holding SUCCESS_KEY and DATA_KEY. Whatever comes back reaches process_server_response
/// as a Hashtable: a failed connection, an error status or an answer that is not such an object arrives as a table
/// that holds only ERROR_STR_KEY.
/// </summary>
public abstract class GCServerCall
{
	protected const string ERROR_STR_KEY = "error_str";
	protected const string SUCCESS_KEY = "success";
	protected const string DATA_KEY = "data";

	protected const string RESPONSE_OBJECT_NAME = "GCServerCall";

	/// <summary>
	/// The server's address, which BaseUrl starts from. It points at this machine; set it to the server's address
	/// before a call is made.
	/// </summary>
	public static string DefaultBaseUrl = "http://127.0.0.1/";

	private static int s_last_call_id = 0;

	/// <summary>
	/// The data posted to the server, by key.
	/// </summary>
	protected Hashtable m_server_data;

	/// <summary>
	/// Called by the subclass, with itself, once the server's response is processed.
	/// </summary>
	public Action<object> m_call_finished;

	/// <param name="api_path">the path on the server, appended to DefaultBaseUrl to make BaseUrl.</param>
	/// <param name="server_data">the data to post; null starts an empty table.</param>
	/// <param name="call_finished">optional: called when the call has finished.</param>
	public GCServerCall(string api_path, Hashtable server_data, Action<object> call_finished)
	{
		BaseUrl = DefaultBaseUrl + api_path;
		m_server_data = server_data != null ? server_data : new Hashtable();
		m_call_finished = call_finished;
	}

	public string BaseUrl
	{
		get; set;
	}

	/// <summary>
	/// Sends the call; the response comes later, through process_server_response.
	/// </summary>
	/// <returns>true once the call is on its way.</returns>
	protected bool Connect()
	{
		HttpCallRequest request = new HttpCallRequest();
		request.UrlStr = BaseUrl;
		request.DataStr = m_server_data.to_json();

		// The response is a component; it is kept across level loads so that a call in flight still gets its answer.
		GameObject response_object = new GameObject(RESPONSE_OBJECT_NAME);
		GameObject.DontDestroyOnLoad(response_object);
		HttpCallResponse response = response_object.AddComponent<HttpCallResponse>();
		response.CallId = ++s_last_call_id;

		INativeHttpCall native_call = new WWWHttpCall();
		response.init(native_call, on_call_finished);
		native_call.connect(request, response);

		return true;
	}

	protected abstract void process_server_response(Hashtable ret_data);

	private void on_call_finished(HttpCallResponse response)
	{
		Hashtable ret_data = null;
		string error_str = null;

		if (response.ErrorCode != HttpCallResponse.NetworkErrors.None)
		{
			error_str = response.ErrorStr;
		}
		else if (response.StatusCode != HttpCallResponse.HttpStatus.OK)
		{
			error_str = "HTTP status " + (int)response.StatusCode;
		}
		else
		{
			string json = response.Data != null ? Encoding.UTF8.GetString(response.Data) : string.Empty;
			ret_data = JSONUtility.decode_json(json) as Hashtable;
			if (ret_data == null || !(ret_data[SUCCESS_KEY] is bool))
			{
				ret_data = null;
				error_str = "Malformed server response: " + json;
			}
		}

		if (ret_data == null)
		{
			ret_data = new Hashtable();
			ret_data[ERROR_STR_KEY] = string.IsNullOrEmpty(error_str) ? "Unknown error" : error_str;
		}

		GameObject.Destroy(response.gameObject);

		process_server_response(ret_data);
	}
}
