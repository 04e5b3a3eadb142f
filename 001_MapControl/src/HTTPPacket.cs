/// <summary>
/// One request to the game server and, once it is back, its reply.
/// </summary>
public class HTTPPacket
{
	public int packetNumber;
	/// <summary>The reply text.</summary>
	public object response;
	/// <summary>Not empty when the request failed or the server answered with an error status.</summary>
	public string error;
	/// <summary>The HTTP status; 0 when no answer came.</summary>
	public int status;
	/// <summary>Runs once the reply is judged.</summary>
	public OnHTTPRequestEvent callback;

	public RESPONSE_STATE ResponseState { get; set; }
}
