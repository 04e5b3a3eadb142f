/*
 * Fills one reward row from an EventRankingRewardData: one rank or a from-to range as text, then
 * the icon and amount of the first obj_list entry, hiding both when the list is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward band of an event ranking: the rank range and its first reward with the amount.
/// </summary>
public class RankingRewardListItem : MonoBehaviour
{
	[SerializeField] protected Text m_TextRank;
	[SerializeField] protected Image m_IconReward;
	[SerializeField] protected Text m_ValueReward;

	private const string TEXT_RANK_ONE = "{0}位";
	private const string TEXT_RANK_RANGE = "{0}位～{1}位";
	private const string TEXT_VALUE = "×{0}";

	public void Setup( EventRankingRewardData data )
	{
		// Equal bounds, such as 1 and 1, use the single-rank text; 4 and 10 use the range text.
		if( data.rank_from == data.rank_to )
			m_TextRank.text = string.Format( TEXT_RANK_ONE, data.rank_from );
		else
			m_TextRank.text = string.Format( TEXT_RANK_RANGE, data.rank_from, data.rank_to );

		// Only obj_list[0] is shown; any later rewards in the band are not drawn.
		bool hasReward = data.obj_list != null && data.obj_list.Count > 0;
		m_IconReward.gameObject.SetActive( hasReward );
		m_ValueReward.gameObject.SetActive( hasReward );
		if( hasReward )
		{
			ResourcesLoader.Instance.LoadIconSprite( m_IconReward, data.obj_list[0] );
			m_ValueReward.text = string.Format( TEXT_VALUE, data.obj_list[0].obj_value );
		}
	}
}
