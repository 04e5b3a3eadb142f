/// <summary>
/// 動的リストのデータ
/// 派生してデータを拡張する
/// </summary>
public class EndlessListItemData {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public EndlessListItemData() {
    }

    /// <summary>
    /// IDを返す
    /// 任意で定義したIDは渡さないように
    /// </summary>
    /// <returns></returns>
    public virtual int GetID() {
        // -1 means this data has no ID; derived types override it.
        return -1;
    }
}
