/// <summary>
/// Master record of an area and the task it leads to.
/// </summary>
public class MasterArea : ServerData
{
	/// <summary>
	/// エリアID.
	/// </summary>
	public int id { get; set; }
	/// <summary>
	/// エリアの名前.
	/// </summary>
	public string name { get; set; }
	/// <summary>
	/// 次に進むタスクID.
	/// </summary>
	public int to_task_id { get; set; }
}
