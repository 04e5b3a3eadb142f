/// <summary>
/// Whether the player was asked for a store review. UnSubmit (0) is also the value of a missing key.
/// </summary>
public enum REVIEW_TYPE
{
	UnSubmit = 0,
	COMMIT,
	DENY,
}
