/// <summary>
/// Native HTTP backend that connects requests, completes or fails responses, and supplies a default
/// timeout.
/// </summary>
public interface INativeHttpCall
{
	void connect(HttpCallRequest request, HttpCallResponse response);
	void remove_native_call(HttpCallResponse response);
	void complete(HttpCallResponse response);
	void complete_with_error(HttpCallResponse response);
	int default_timeout();
}
