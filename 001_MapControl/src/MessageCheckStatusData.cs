using UnityEngine;

/// <summary>
/// ボトルメール有無用データ.
/// </summary>
public class MessageCheckStatusData : ServerData
{
	/// <summary>
	/// ボトルメールの確認ステータスを取得/設定(0:有 or 1:無).
	/// </summary>
	public int message_check_status { get; set; }

	/// <summary>
	/// ボトルメールの確認ステータス(0:有 or 1:無)
	/// </summary>
	public BottleMailStatus Status
	{
		// Unchecked cast of message_check_status into BottleMailStatus.
		get
		{
			return ( BottleMailStatus ) message_check_status;
		}
	}
}
