/// <summary>
/// Describes one task entry: ids, title, payment type, cost, linked story, end date text and a
/// can_progress flag.
/// </summary>
public class TaskListData : ServerData
{
	public TaskListData ()
	{
	}

	public int category {
		get;
		set;
	}
	/// <summary>
	/// Casts without a range check, so a number TaskType does not define is passed through as that
	/// number.
	/// </summary>
	public TaskType Category {
		get { 
			return (TaskType)category;
		}
	}

	public int event_id {
		get;
		set;
	}
	public int task_id {
		get;
		set;
	}
	public string title {
		get;
		set;
	}
	public int payment_type {
		get;
		set;
	}
	public int cost {
		get;
		set;
	}
	public int story_id {
		get;
		set;
	}
	public string end_date {
		get;
		set;
	}
	public bool can_progress {
		get;
		set;
	}
}
