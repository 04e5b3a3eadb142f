/// <summary>
/// A named server setting; value stays a string, so readers parse it themselves.
/// </summary>
public class MasterServerConfig : ServerData
{
	/// <summary>
	/// ID.
	/// </summary>
	public int id { get; set; }
	/// <summary>
	/// 設定項目名称.
	/// </summary>
	public string name { get; set; }
	/// <summary>
	/// 設定値.
	/// </summary>
	public string value { get; set; }
	/// <summary>
	/// サーバーコンフィグ設定の説明文.
	/// </summary>
	public string comment { get; set; }
}
