/// <summary>
/// Master record of an item with its exchange flag and carry limit.
/// </summary>
public class MasterItem : ServerData
{
	/// <summary>
	/// ID.
	/// </summary>
	public int id { get; set; }
	/// <summary>
	/// タイプ.
	/// </summary>
	public int type { get; set; }
	/// <summary>
	/// 引き換え許可フラグ.
	/// </summary>
	public int enabled { get; set; }
	/// <summary>
	/// 名前.
	/// </summary>
	public string name { get; set; }
	/// <summary>
	/// 素材分値.
	/// </summary>
	public int effect_value_1 { get; set; }
	/// <summary>
	/// 所持限界.
	/// </summary>
	public int limit { get; set; }
	/// <summary>
	/// アイテムの説明文.
	/// </summary>
	public string description { get; set; }
}
