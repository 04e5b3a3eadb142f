using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One event ranking row (EndlessList): rank, badge icon, name and score, the medal of its reward
/// band and a highlight on the player's own row.
/// </summary>
public class RankingListItem : EndlessListItem
{
	[SerializeField] private Text txtRank;
	[SerializeField] private Image icon;
	[SerializeField] private Text txtName;
	[SerializeField] private Text txtScore;
	/// <summary>
	/// Medals 1 to 3, in order.
	/// </summary>
	[SerializeField] private List<GameObject> objsMedal;
	[SerializeField] private GameObject objMy;

	private const string TEXT_RANK = "{0}位";
	private const string TEXT_SCORE = "{0:#,0}";

	public override void SetData( EndlessListItemData data, int dataIndex )
	{
		base.SetData( data, dataIndex );
		RankingListItemData item = (RankingListItemData)data;
		RankingData ranking = item.rankingData;

		txtRank.text = string.Format( TEXT_RANK, ranking.rank );
		icon.gameObject.SetActive( ranking.canbatch_id != 0 );
		if( ranking.canbatch_id != 0 )
			ResourcesLoader.Instance.LoadCollectionIconSprite( icon, ranking.canbatch_id );
		txtName.text = ranking.name;
		txtScore.text = string.Format( TEXT_SCORE, ranking.score );
		for( int i = 0; i < objsMedal.Count; i++ )
			objsMedal[i].SetActive( item.Medal == i + 1 );
		objMy.SetActive( item.IsMy );
	}
}
