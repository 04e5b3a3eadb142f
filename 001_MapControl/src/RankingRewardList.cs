using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward bands of the event ranking, from the cached event_ranking_reward list; each Setup replaces
/// the rows.
/// </summary>
public class RankingRewardList : MonoBehaviour
{
	/// <summary>
	/// Row template; it stays hidden and the rows are its copies under the same parent.
	/// </summary>
	[SerializeField] protected RankingRewardListItem m_ItemPrefab;

	protected List<RankingRewardListItem> m_Items = new List<RankingRewardListItem>();

	public void Setup()
	{
		m_ItemPrefab.gameObject.SetActive( false );
		foreach( RankingRewardListItem old in m_Items )
			Destroy( old.gameObject );
		m_Items.Clear();

		foreach( EventRankingRewardData data in DataManager.Instance.GetDataList<EventRankingRewardData>() )
		{
			RankingRewardListItem item = Instantiate( m_ItemPrefab, m_ItemPrefab.transform.parent );
			item.gameObject.SetActive( true );
			item.Setup( data );
			m_Items.Add( item );
		}
	}
}
