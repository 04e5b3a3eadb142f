/// <summary>
/// Identifies a stage by category, event id and stage id, with its tareget_score.
/// </summary>
public class StageList : ServerData
{
	public StageList ()
	{
	}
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
	public int tareget_score {
		get;
		set;
	}
}
