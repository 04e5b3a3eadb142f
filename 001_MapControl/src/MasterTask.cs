/// <summary>
/// Master record of a task, keyed by category, event_id and task_id like TaskListData.
/// </summary>
public class MasterTask : ServerData
{
	/// <summary>
	/// カテゴリ.
	/// </summary>
	public int category { get; set; }
	/// <summary>
	/// イベントID.
	/// </summary>
	public int event_id { get; set; }
	/// <summary>
	/// タスクID.
	/// </summary>
	public int task_id { get; set; }
	/// <summary>
	/// タスクタイトル.
	/// </summary>
	public string title { get; set; }
	/// <summary>
	/// 支払い方法.
	/// </summary>
	public int payment_type { get; set; }
	/// <summary>
	/// 洗濯したサービスを提供するときのお金.
	/// </summary>
	public int cost { get; set; }
	/// <summary>
	/// ストーリーID.
	/// </summary>
	public int story_id { get; set; }
}
