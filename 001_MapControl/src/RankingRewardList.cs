using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward bands of the event ranking, from the cached event_ranking_reward list; each Setup replaces
/// the rows.
/// </summary>
public class RankingRewardList : RowList<RankingRewardListItem>
{
	public void Setup()
	{
		ClearRows();

		foreach( EventRankingRewardData data in DataManager.Instance.GetDataList<EventRankingRewardData>() )
		{
			RankingRewardListItem item = AddRow();
			item.Setup( data );
		}
	}
}
