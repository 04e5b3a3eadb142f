/// <summary>
/// Data of one event ranking row: the ranking entry, whether it is the player, and the medal (1 to 3
/// for the first three reward bands, 0 for none).
/// </summary>
public class RankingListItemData : EndlessListItemData
{
	public RankingData rankingData;
	public bool IsMy;
	public int Medal;

	public RankingListItemData( RankingData data, bool isMy, int medal )
	{
		rankingData = data;
		IsMy = isMy;
		Medal = medal;
	}
}
