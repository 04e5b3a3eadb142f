public class IPossessionAndRelease
{
	/// <summary>
	/// CharacterList.status: 1 near, 2 away on an adventure, 3 out of sight.
	/// </summary>
	public enum STATUS
	{
		POSSESSION = 1,
		TRIAL = 2,
		LIMIT = 3,
	}
}
