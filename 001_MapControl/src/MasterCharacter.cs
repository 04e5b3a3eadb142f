/// <summary>
/// Master record of a cat, its naming and maximum levels, price and schedule.
/// </summary>
public class MasterCharacter : ServerData
{
	/// <summary>
	/// マスターID.
	/// </summary>
	public int id { get; set; }
	/// <summary>
	/// ネコの種類名.
	/// </summary>
	public string kind_name { get; set; }
	/// <summary>
	/// ネコの名前.
	/// </summary>
	public string name { get; set; }
	/// <summary>
	/// ネコの紹介文.
	/// </summary>
	public string profile { get; set; }
	/// <summary>
	/// ネコの命名レベル.
	/// </summary>
	public int naming_level { get; set; }
	/// <summary>
	/// ネコの最大レベル.
	/// </summary>
	public int max_level { get; set; }
	/// <summary>
	/// イベントID.
	/// </summary>
	public int event_id { get; set; }
	/// <summary>
	/// 購入できるかどうか.
	/// </summary>
	public int flag_buy { get; set; }
	/// <summary>
	/// 値段.
	/// </summary>
	public int coin { get; set; }
	/// <summary>
	/// 購入できる条件.
	/// </summary>
	public string condition { get; set; }
	/// <summary>
	/// スケジュール時間.
	/// </summary>
	public int time_schedule { get; set; }
	/// <summary>
	/// ストーリーID.
	/// </summary>
	public int story_id { get; set; }
	/// <summary>
	/// ネコの鳴き声パターン.
	/// </summary>
	public int voice_pattern { get; set; }

	/// <summary>
	/// Unchecked cast of voice_pattern; an unknown number still yields a CatVoice value.
	/// </summary>
	public CatVoice CatVoice
	{
		get
		{
			return ( CatVoice ) voice_pattern;
		}
	}
}
