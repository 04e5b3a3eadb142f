/// <summary>
/// A stage is keyed by category, event_id and stage_id together.
/// </summary>
public class MasterStage : ServerData
{
	/// <summary>
	/// カテゴリーID.
	/// </summary>
	public int category { get; set; }
	/// <summary>
	/// イベントID.
	/// </summary>
	public int event_id { get; set; }
	/// <summary>
	/// ステージID.
	/// </summary>
	public int stage_id { get; set; }

    /// <summary>
	/// タイトル.
	/// </summary>
	public string quest_name { get; set; }
	/// <summary>
	/// 難易度.
	/// </summary>
	public int difficulty { get; set; }
	/// <summary>
	/// 遷移先のステージがあるかどうか.
	/// 0の場合: ひとつ先のステージIDへ、1の場合は3へ進む
	/// </summary>
	public string continue_id { get; set; }
	/// <summary>
	/// ストーリーID.
	/// </summary>
	public int story_id { get; set; }
	/// <summary>
	/// 初回プレイで無料クレジット掲示.
	/// </summary>
	public int first_reward_free_credit { get; set; }
	/// <summary>
	/// コイン一時確保量.
	/// </summary>
	public int reward_coin { get; set; }
	/// <summary>
	/// 上背景画像ID.
	/// </summary>
	public int top_background_id { get; set; }
	/// <summary>
	/// 中背景画像ID.
	/// </summary>
	public int middle_background_id { get; set; }
	/// <summary>
	/// 下背景画像ID.
	/// </summary>
	public int bottom_background_id { get; set; }
}
