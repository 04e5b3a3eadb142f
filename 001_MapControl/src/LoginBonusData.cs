using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ログインボーナスデータ
/// </summary>
public class LoginBonusData : ServerData
{
	/// <summary>
	/// IDを取得/設定
	/// </summary>
	public int bonus_id { get; set; }
	/// <summary>
	/// ボーナスのタイプを取得/設定
	/// </summary>
	public int bonus_type { get; set; }
	/// <summary>
	/// ボーナス期間の開始時間を取得/設定
	/// </summary>
	public string from_date { get; set; }
	/// <summary>
	/// ボーナス期間の終了時間を取得/設定
	/// </summary>
	public string to_date { get; set; }
	/// <summary>
	/// 貰えるものリストを取得/設定
	/// </summary>
	public List<ObjData> bonus_list { get; set; }
	/// <summary>
	/// 貰えたものリストを取得/設定
	/// </summary>
	public List<BonusResultData> result_list { get; set; }

	/// <summary>
	/// タイプ
	/// </summary>
	public LoginBonusType Type
	{
		// Cast unchecked; a bonus_type with no matching member still converts.
		get
		{
			return ( LoginBonusType )bonus_type;
		}
	}
}
