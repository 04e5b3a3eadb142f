/// <summary>
/// ServerData-derived result of a single receive request: the present kind and id plus a result
/// flag.
/// </summary>
public class PresentReceiveData : ServerData {
    public int kind { get; set; }                              // プレゼント種別
    public int id { get; set; }                                // プレゼントID
    public bool result { get; set; }                           // 処理結果

    public PresentReceiveData() {
    }
}
