/*
 * What an INativeHttpCall sends: the address, and an optional body that WWWHttpCall posts as the
 * form field "data" (an empty body makes the call a GET).
 */

/// <summary>
/// An http request for INativeHttpCall.connect.
/// </summary>
public class HttpCallRequest
{
  public string UrlStr { get; set; }

  public string DataStr { get; set; }
}
