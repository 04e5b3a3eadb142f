/// <summary>
/// Master record of one collection entry; kind tells what collection_id refers to.
/// </summary>
public class MasterCollection : ServerData
{
	/// <summary>
	/// IDを取得/設定
	/// </summary>
	public int id { get; set; }

    /// <summary>
    /// 種類
    /// 種類は、ネコ名、StoryClass
    /// </summary>
    public int kind { get; set; }
    
	/// <summary>
	/// ネコIDを取得/設定
	/// </summary>
	public int collection_id { get; set; }
	/// <summary>
	/// コレクション要素名を取得/設定
	/// </summary>
	public string name { get; set; }
	/// <summary>
	/// コレクション要素の説明を取得/設定
	/// </summary>
	public string description { get; set; }
	/// <summary>
	/// 獲得条件を取得/設定
	/// </summary>
	public string condition { get; set; }
}
