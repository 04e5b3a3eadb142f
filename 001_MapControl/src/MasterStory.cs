/// <summary>
/// Master record of a story episode with its chapter and viewing reward.
/// </summary>
public class MasterStory : ServerData
{
	/// <summary>
	/// マスターID.
	/// </summary>
	public int id { get; set; }
	/// <summary>
	/// カテゴリ.
	/// </summary>
	public int category { get; set; }
	/// <summary>
	/// CHAPTER_ID.
	/// </summary>
	public int class_id { get; set; }
	/// <summary>
	/// ストーリーID.
	/// </summary>
	public int episode_id { get; set; }
	/// <summary>
	/// ストーリー内容.
	/// </summary>
	public string episode_obj { get; set; }
	/// <summary>
	/// ストーリータイトル.
	/// </summary>
	public string title { get; set; }
	/// <summary>
	/// ストーリー閲覧報酬.
	/// </summary>
	public int reward_id { get; set; }
}
