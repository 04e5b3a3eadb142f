/*
 * Server record describing one event in detail: date strings, cost, banner, clear state, next
 * stage, reward points and reward steps. NextStage, Reward and NextRewardObj give the shapes of
 * nested data. Only evntType computes anything.
 */
using System.Collections.Generic;

public class EventInfoData : ServerData{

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
	public string rule {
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
	public bool is_clear {
		get;
		set;
	}
    public StageList next_stage
    {
        get;
        set;
    }
	public int current_reward_point
	{
		get;
		set;
	}
	public List<Reward> reward{
		get;
		set;
	}
	/// <summary>
	/// The tens digit of type picks the kind: 10–19 is BigEvent, 20–29 SmallEvent, and anything
	/// else None. For example, 15 / 10 = 1 gives BigEvent; values from -9 to 9 give 0 and so None.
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
}

public class NextStage
{
	public int category {
		get;
		set;
	}

	public int event_id {
		get;
		set;
	}

	public int stage_id {
		get;
		set;
	}

	public string quest_name {
		get;
		set;
	}

	public int difficulty {
		get;
		set;
	}

	public string continue_id {
		get;
		set;
	}

	public int story_id {
		get;
		set;
	}

	public int first_reward_free_credit {
		get;
		set;
	}
	public int reward_coin {
		get;
		set;
	}

}

public class Reward
{
	public bool is_next_reward {
		get;
		set;
	}
	public int before_reward_point {
		get;
		set;
	}
	public int next_reward_point {
		get;
		set;
	}
	/// <summary>
	/// Objects tied to this reward step; each carries its own kind, id and value.
	/// </summary>
	public List<NextRewardObj> next_reward_obj
	{
		get;
		set;
	}

}

public class NextRewardObj
{
	public int event_id {
		get;
		set;
	}
	public int reward_id {
		get;
		set;
	}
	public int reward_number {
		get;
		set;
	}
	public int obj_kind {
		get;
		set;
	}

	public int obj_id {
		get;
		set;
	}
	public int obj_value {
		get;
		set;
	}
}
