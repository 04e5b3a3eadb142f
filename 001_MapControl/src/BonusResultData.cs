using UnityEngine;

/// <summary>
/// ログインボーナス結果用のデータ
/// </summary>
public class BonusResultData
{
	/// <summary>
	/// プレゼント.
	/// </summary>
	public bool is_present { get; set; }
	/// <summary>
	/// 報酬の種類.
	/// </summary>
	public int obj_kind { get; set; }
	/// <summary>
	/// 報酬ID.
	/// </summary>
	public int obj_id { get; set; }
	/// <summary>
	/// 報酬量.
	/// </summary>
	public int obj_value { get; set; }

	/// <summary>
	/// 報酬データ
	/// </summary>
	public ObjData Obj
	{
		// Builds a new ObjData on every read, so changes to the result do not reach these fields.
		get
		{
			return new ObjData
			{
				obj_kind = this.obj_kind, 
				obj_id = this.obj_id, 
				obj_value = this.obj_value
			};
		}
	}
}
