/*
 * Connects the engine's WWW class to the INativeHttpCall interface. connect stores the request and
 * response and starts run_connection as a coroutine. The coroutine issues a GET, or a POST with a
 * single "data" form field when the request has a body, and checks once per frame until the
 * download ends. It then messages the response with native_succeeded or native_failed. complete
 * and complete_with_error read m_www, so they only work while it is set; run_connection clears it
 * right after sending that message.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// WWW-based implementation of INativeHttpCall, using the functionality of the
/// standard Unity WWW class.
/// </summary>
public class WWWHttpCall : INativeHttpCall
{
  //======================================================================================
  // CONSTANTS
  //======================================================================================
  public const int DEFAULT_TIMEOUT = 10;

  //======================================================================================
  // MEMBERS
  //======================================================================================

  protected HttpCallResponse m_response;
  /// <summary>
  /// Held only until run_connection has built the WWW object, then cleared; the response stays
  /// until remove_native_call.
  /// </summary>
  protected HttpCallRequest m_request;

  /// <summary>
  /// The engine request in flight; null before run_connection creates it and after
  /// remove_native_call.
  /// </summary>
  protected WWW m_www;

  //======================================================================================
  // PUBLIC METHODS
  //======================================================================================

  /// <summary>
  /// Constructor.
  /// </summary>
  public WWWHttpCall()
		: base() {
  }

  /// <summary>
  /// Initialized the new connection with the specified parameters.
  /// </summary>
  /// <param name="request"> the http request. </param>
  /// <param name="response"> optional: keep a copy of the response. </param>
  public void connect(HttpCallRequest request, HttpCallResponse response) {
    // With neither object there is nothing to report to, so the call is dropped without a message.
    if (request == null && response == null) {
      return;
    }

    // A missing request with a response present fails at once, without a coroutine; unlike the
    // coroutine's failure paths, this message carries no call id.
    if (request == null) {
      response.ErrorCode = HttpCallResponse.NetworkErrors.ExceptionThrown;
      response.ErrorStr = "Request object passed was null";
      response.SendMessage("native_failed");
      return;
    }

    m_request = request;
    m_response = response;

    // This class is not a MonoBehaviour, so the coroutine is started on CoroutineManager instead.
    CoroutineManager.Instance.start_coroutine(this, "WWWHttpCall", run_connection());
  }

  /// <summary>
  /// Releases any native http objects and deletes this native http object
  /// </summary>
  /// <param name="response"> if non-null, will clear the native call id from the response object. </param>
  public void remove_native_call(HttpCallResponse response) {
    // No native call exists, any cleanup should happen on the Unity WWW object's side.
    m_response = null;
    m_request = null;
    m_www = null;
  }

  /// <summary>
  /// completes the connection and sets the data/status code in the response
  /// object.
  /// </summary>
  /// <param name="response"> the response pointer. </param>
  public void complete(HttpCallResponse response) {
    // Reads the finished WWW object, so it has to run before remove_native_call sets m_www to
    // null.
    response.Data = m_www.bytes;

    // We assume an OK status because an error status (like 404) should get to
    // complete_with_error instead.
    response.StatusCode = HttpCallResponse.HttpStatus.OK;
  }

  /// <summary>
  /// completes the connection with an error and sets the data/status code in
  /// the response object.
  /// </summary>
  /// <param name="response"> the response pointer. </param>
  public void complete_with_error(HttpCallResponse response) {
    int statusCode = 0;
		// An error text that parses as an integer is taken as an HTTP status, e.g. "404" gives
		// StatusCode 404; any other text becomes ErrorStr with ExceptionThrown.
		if (int.TryParse(m_www.error, out statusCode)) {
      response.StatusCode = (HttpCallResponse.HttpStatus)statusCode;
    } else {
      response.ErrorCode = HttpCallResponse.NetworkErrors.ExceptionThrown;
      response.ErrorStr = m_www.error;
    }
  }

  /// <summary>
  /// Gets the default timeout.
  /// </summary>
  /// <returns>The default timeout that should be used.</returns>
  public int default_timeout() {
    return DEFAULT_TIMEOUT;
  }

  //======================================================================================
  // PROTECTED METHODS
  //======================================================================================

  /// <summary>
  /// Runs the connection in a coroutine.
  /// </summary>
  /// <returns>The connection.</returns>
  protected IEnumerator run_connection() {
    // Guards against the stored state being cleared between connect and the coroutine's first
    // step.
    if (m_request == null) {
      if (m_response != null) {
	    m_response.ErrorCode = HttpCallResponse.NetworkErrors.ExceptionThrown;
        m_response.ErrorStr = "Entered run_connection with a null request object.";
        m_response.SendMessage("native_failed", m_response.CallId);
      }

      remove_native_call(m_response);
      yield break;
    }

    string data = m_request.DataStr;
    // An empty body means a plain GET; a body is sent as form field "data", which makes WWW issue
    // a POST.
    if (string.IsNullOrEmpty(data)) {
      m_www = new WWW(m_request.UrlStr);
    } else {
      WWWForm form = new WWWForm();
      form.AddField("data", data);
      m_www = new WWW(m_request.UrlStr, form);
    }
    // The request is no longer needed once the WWW object holds the URL and body.
    m_request = null;

    if (m_www == null) {
      if (m_response != null) {
        m_response.ErrorCode = HttpCallResponse.NetworkErrors.ExceptionThrown;
        m_response.ErrorStr = "Failed to create the www object";
        m_response.SendMessage("native_failed", m_response.CallId);
      }

      remove_native_call(m_response);
      yield break;
    }

    // Checks once per frame with no timeout here, so the loop ends only when WWW reports it is
    // done, by success or failure.
    while (!m_www.isDone) {
      yield return new WaitForEndOfFrame();
    }

    if (m_response != null) {
      // Any non-empty error text counts as failure, whatever bytes were received.
      if (!string.IsNullOrEmpty(m_www.error)) {
        m_response.SendMessage("native_failed", m_response.CallId);
      } else {
        m_response.SendMessage("native_succeeded", m_response.CallId);
      }
    }

    // All state is cleared right after messaging, so anything that reads m_www must do so while
    // that message is handled.
    remove_native_call(m_response);
  }
}
