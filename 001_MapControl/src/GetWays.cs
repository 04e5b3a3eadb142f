/// <summary>
/// How a cat is obtained.
/// </summary>
public enum GetWays
{
	NONE = 0,
	MISSION = 1,
	STORE = 2,
}
