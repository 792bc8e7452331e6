/*
 * The component an INativeHttpCall reports to. The call messages it native_succeeded or
 * native_failed when the request ends; each receiver first asks the call to fill in the data or
 * the error (complete or complete_with_error, which only work during that message), then hands
 * this response to the callback given in init. The receivers take no parameter, since a message
 * may come with the call id or without a value.
 */
using System;
using UnityEngine;

/// <summary>
/// Response of an http call made through INativeHttpCall.
/// </summary>
public class HttpCallResponse : MonoBehaviour
{
  public enum NetworkErrors
  {
    None,
    ExceptionThrown
  }

  public enum HttpStatus
  {
    OK = 200
  }

  //======================================================================================
  // MEMBERS
  //======================================================================================

  protected INativeHttpCall m_native_call;
  protected Action<HttpCallResponse> m_on_call_finished;

  public NetworkErrors ErrorCode { get; set; }

  public string ErrorStr { get; set; }

  public int CallId { get; set; }

  public byte[] Data { get; set; }

  public HttpStatus StatusCode { get; set; }

  //======================================================================================
  // PUBLIC METHODS
  //======================================================================================

  /// <summary>
  /// Sets the call that reports to this response and what to call once it has.
  /// </summary>
  public void init(INativeHttpCall native_call, Action<HttpCallResponse> on_call_finished) {
    m_native_call = native_call;
    m_on_call_finished = on_call_finished;
  }

  public void native_succeeded() {
    if (m_native_call != null) {
      m_native_call.complete(this);
    }

    call_finished();
  }

  public void native_failed() {
    // A failure that already set its error (no request, no connection object) has nothing more
    // to read from the call.
    if (m_native_call != null && ErrorCode == NetworkErrors.None) {
      m_native_call.complete_with_error(this);
    }

    call_finished();
  }

  //======================================================================================
  // PROTECTED METHODS
  //======================================================================================

  protected void call_finished() {
    if (m_on_call_finished != null) {
      m_on_call_finished(this);
    }
  }
}
