public class LotteryDefine
{
	/// <summary>
	/// CharacterList.time_schedule.
	/// </summary>
	public enum CATEGORY
	{
		NON_LIMIT = 0,
		PLATINUM = 1,
	}
}
