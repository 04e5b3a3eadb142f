/// <summary>
/// Master record linking a puzzle stage to a track; event_id is a string here.
/// </summary>
public class MasterAdjustTrack : ServerData
{
	/// <summary>
	/// パズルのステージ.
	/// </summary>
	public int puzzle { get; set; }
	/// <summary>
	/// ゲットするトラック.
	/// </summary>
	public int stage { get; set; }
	/// <summary>
	/// イベントID.
	/// </summary>
	public string event_id { get; set; }
}
