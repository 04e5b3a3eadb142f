/// <summary>
/// How a server reply was judged (ResponseHandler.Validate). NONE is also the state before any reply.
/// </summary>
public enum RESPONSE_STATE
{
	NONE = 0,
	NORMAL,
	NO_RESPONSE,
	INVALID_JSON,
	MAINTENENCE,
	VERSION_UPDATE,
	FORCE_TO_TITLE,
	NEGLECT_FOR_DUPLICATE,
	FAIL_AND_RETRYABLE,
	FORCE_DELETE_RECEIPT,
	FAIL_AND_RETRY_PROHIBITED,
	ASSET_BUNDLE_UPDATE,
	/// <summary>The server did not know the player identity sent with the request.</summary>
	INVALID_UUID,
}
