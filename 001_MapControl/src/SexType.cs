/// <summary>
/// The player's sex as the server stores it (user sex 1 male, 2 female); also the player icon number.
/// </summary>
public enum SexType
{
	MAN = 1,
	LADY = 2,
	boy = MAN,
	girl = LADY,
}
