/// <summary>
/// What the friend heart window does with the checked friends: ask them for hearts or send them
/// hearts.
/// </summary>
public enum TypeActionForHeart
{
	ASK,
	SEND,
}
