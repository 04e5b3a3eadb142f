using System;

/// <summary>
/// One received bottle mail, its sender details and read state.
/// </summary>
public class MessageReceiveData : ServerData
{
	/// <summary>
	/// ユーザーIDを取得/設定.
	/// </summary>
	public int user_id { get; set; }
	/// <summary>
	/// 受領日時を取得/設定.
	/// </summary>
	public string receive_day { get; set; }
	/// <summary>
	/// 未読の場合は1、既読の場合は2を取得/設定.
	/// </summary>
	public int type { get; set; }
	/// <summary>
	/// 送信者IDを取得/設定.
	/// </summary>
	public int from_user_id { get; set; }
	/// <summary>
	/// 発送日時を取得/設定.
	/// </summary>
	public string create_day { get; set; }
	/// <summary>
	/// 引き得を済ませたメールかどうか取得/設定.
	/// </summary>
	public bool done_send { get; set; }
	/// <summary>
	/// メールの内容取得/設定.
	/// </summary>
	public string message { get; set; }

	/// <summary>
	/// 送信者のユーザー名タイプを取得/設定.
	/// </summary>
	public int from_user_name_type { get; set; }
	/// <summary>
	/// 送信者の名前を取得/設定.
	/// </summary>
	public string from_user_name { get; set; }
	/// <summary>
	/// 送信者のID.
	/// </summary>
	public string from_user_sns_url { get; set; }
	/// <summary>
	/// 送信者のベース画像.
	/// </summary>
	public int from_user_canbatch_id { get; set; }

	/// <summary>
	/// 送ってきたネコ
	/// </summary>
	public TypeMessage Type
	{
		// Unchecked cast of type into TypeMessage; a number with no member still converts.
		get
		{
			return ( TypeMessage ) type;
		}
	}
}
