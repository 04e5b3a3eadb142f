/*
 * List entry for an event. It maps its type to an EventType and works out a State by placing the
 * stored server time against the event's play period and its info window.
 */
using System;

public class EventInfoListData : ServerData{


	public int id {
		get;
		set;
	}
	public int type {
		get;
		set;
	}
	public string name {
		get;
		set;
	}
	public string from_date {
		get;
		set;
	}
	public string to_date {
		get;
		set;
	}
    public string info_start
    {
        get;
        set;
    }
    public string info_end
    {
        get;
        set;
    }
	public int cost {
		get;
		set;
	}
	public string banner {
		get;
		set;
	}
	public string banner_path {
		get;
		set;
	}
	public int play_status {
		get;
		set;
	}

	/// <summary>
	/// Integer division of type by 10 selects the kind; type 21 gives 2 and so SmallEvent.
	/// </summary>
	public EventType evntType
	{
		get{
			switch(type / 10) {
			case 1:
				return EventType.BigEvent;
			case 2:
				return EventType.SmallEvent;
			default:
				return EventType.None;
			}
		}
	}

	/// <summary>
	/// Needs a stored ServerTime. All four date strings are parsed with MapTimeManager.TIME_FORMAT
	/// on every read, before play_status is checked. The play period comes before the info window:
	/// a time inside both gives Open, inside only the info window gives OnlyInfo, and otherwise
	/// Close. All bounds are inclusive.
	/// </summary>
	public CurrentEventState State
	{
		get{
			CurrentEventState currentEventState = CurrentEventState.Close;
			DateTime now = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<ServerTime> ().CulculatedNow;
			DateTime infoStart = DateTime.ParseExact (info_start, MapTimeManager.TIME_FORMAT, null);
			DateTime infoEnd = DateTime.ParseExact (info_end, MapTimeManager.TIME_FORMAT, null);
            DateTime fromDate = DateTime.ParseExact (from_date, MapTimeManager.TIME_FORMAT, null);
			DateTime toDate = DateTime.ParseExact (to_date, MapTimeManager.TIME_FORMAT, null);
			
			// デバッグ用処理・途中終了と開催期間前を指定するとき
            if (play_status == (int)EventPlayStatus.ALWAYS_OPEN || play_status == (int)EventPlayStatus.EVEN_OUT_OF_TERM)
            {
                currentEventState = CurrentEventState.Open;
				return currentEventState;
			}

			if(now >= fromDate && now <= toDate) 
			{
				currentEventState = CurrentEventState.Open;
			}
			else if(now >= infoStart && now <= infoEnd) 
			{
				currentEventState = CurrentEventState.OnlyInfo;
			}else{
				currentEventState = CurrentEventState.Close;
			}
				
			return currentEventState;
		}
	}

}
