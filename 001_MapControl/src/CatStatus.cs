/// <summary>
/// CharacterList.status as an enum (1 near, 2 away on an adventure, 3 out of sight).
/// </summary>
public enum CatStatus
{
}

/// <summary>
/// What the cat does at its next level.
/// </summary>
public enum KindCharaActivity
{
	None = 0,
	Adventure = 1,
	Story = 2,
}
