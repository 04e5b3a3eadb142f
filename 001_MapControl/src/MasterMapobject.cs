/// <summary>
/// Master record of a building with its area, position, file name and the tasks that place or
/// remove it.
/// </summary>
public class MasterMapobject : ServerData
{
	/// <summary>
	/// 建物ID.
	/// </summary>
	public int id { get; set; }
	/// <summary>
	/// 建物名.
	/// </summary>
	public string name { get; set; }
	/// <summary>
	/// 画像IDの属するエリア.
	/// </summary>
	public int area { get; set; }
	/// <summary>
	/// 建物のx座標.
	/// </summary>
	public double x_cord { get; set; }
	/// <summary>
	/// 建物のy座標.
	/// </summary>
	public double y_cord { get; set; }
	/// <summary>
	/// ファイル名.
	/// </summary>
	public string file_name { get; set; }
	/// <summary>
	/// 建設指令のタスク.
	/// </summary>
	public int arrange_task_id { get; set; }
	/// <summary>
	/// 消去指令のタスク.
	/// </summary>
	public int remove_task_id { get; set; }
}
