/// <summary>
/// Whose name the rename window changes: the player's or a cat's.
/// </summary>
public enum ChangeNameState
{
	UserName,
	CatName,
}
