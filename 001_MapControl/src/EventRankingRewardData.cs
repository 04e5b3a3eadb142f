/*
 * Server record for one ranking reward band: event, group, reward id, rank range and its object
 * list.
 */
using System.Collections.Generic;

public class EventRankingRewardData : ServerData{

	public int event_id {
		get;
		set;
	}
	public int group_id {
		get;
		set;
	}
	public int reward_id {
		get;
		set;
	}
	public int rank_from {
		get;
		set;
	}
	public int rank_to {
		get;
		set;
	}
	public List<ObjData> obj_list {
		get;
		set;
	}
}
