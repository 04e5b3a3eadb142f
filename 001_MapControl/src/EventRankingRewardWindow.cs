/*
 * Fills the ranking reward list when opening and closes on the close button.
 */
using UnityEngine;
using UnityEngine.UI;
public class EventRankingRewardWindow : WindowBase
{
	[SerializeField] protected RankingRewardList m_RankingRewardList;
	
	protected override void OnOpenBeforeAni( WindowParameter p )
	{
		base.OnOpenBeforeAni( p );

		m_RankingRewardList.Setup();
	}
	
	public void OnClick_Close()
	{
		CloseWindow();
	}
	
}
