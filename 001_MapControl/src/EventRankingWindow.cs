/*
 * Shows an event ranking from the cached RankingSetEventData. Each ranked user becomes a row that
 * notes whether it is the player and which medal tier it earns. A label shows the time left until
 * the event's end time, measured against the server-derived current time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class EventRankingWindow : WindowBase
{
	[SerializeField] protected Text m_LimitTime;
	[SerializeField] protected EndlessList m_EndlessList;
	
	protected DateTime m_EndTime;
	protected int m_ID;
	
	private const string TEXT_LIMIT = "あと{0:D2}日{1:D2}時間";//"{0:D2} days {1:D2} hours left"
	
	protected override void OnOpenBeforeAni( WindowParameter p )
	{
		base.OnOpenBeforeAni( p );
		isWaitingData = true;
		
		m_EndTime = (p as ToEventRankingWindowPara).EndTime;
		m_ID = (p as ToEventRankingWindowPara).EventId;
		m_EndlessList.Init( null );
		RankingSetEventData data = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<RankingSetEventData>();
		SetupList( data );
		m_LimitTime.text = GetFinishDay();
		OnReceiveDataFromServer();
	}
	
	private void SetupList( RankingSetEventData data  )
	{
		List<RankingData> ranking = data.all;
		RankingData my = data.my;
		if( ranking == null )
		{
			Debug.LogError( "No Data!" );
			return;
		}
		
		m_EndlessList.ClearAllItem();
		for( int i = 0 ; i < ranking.Count  ; i++)
		{
			RankingData rankingData = ranking[i];
			bool isMY = false;
			// The player's row is matched by user id, so data.my must be present whenever the list
			// is not null.
			if( rankingData.user_id == my.user_id )
			{
				isMY = true;
			}
			
			RankingListItemData itemData = new RankingListItemData( rankingData,isMY, GetRewardNum( rankingData ) );
			m_EndlessList.AddData( itemData );
		}
	}
	
	private string GetFinishDay()
	{
		// Minutes are dropped, so 2 days 5 hours 40 minutes left shows as 02 days 05 hours; after
		// the end time the parts turn negative.
		TimeSpan t = m_EndTime - SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<ServerTime>().CulculatedNow;
		return string.Format(TEXT_LIMIT, t.Days, t.Hours );
	}
	
	public void OnClick_Close()
	{
		CloseWindow();
	}
	
	public void OnClick_Reward()
	{
		MapUIManager.Instance.Open<EventRankingRewardWindow>();
	}
	
	/// <summary>
	/// Returns 1 to 3 for the first of the first three reward entries whose range holds the rank,
	/// else 0. For example, rank 5 with ranges 1-1, 2-3 and 4-10 returns 3.
	/// </summary>
	private int GetRewardNum( RankingData data )
	{
		int reward = 0;
		List<EventRankingRewardData> rewardList = DataManager.Instance.GetDataList<EventRankingRewardData>();
		
		for( int i = 0; i < rewardList.Count; i ++ )
		{
			//no 4th～last have medal
        	if (i > 2) break;
			
			if( data.rank >= rewardList[i].rank_from  && data.rank <= rewardList[i].rank_to )
				return i+1;
		}
		
		return reward;
	}
}

public class ToEventRankingWindowPara : WindowParameter
{
	public DateTime EndTime;
	public int EventId;
	
	public ToEventRankingWindowPara( DateTime endTime, int id )
	{
		EndTime = endTime;
		EventId = id;
	}
	
	public ToEventRankingWindowPara()
	{
		
	}
}
