/// <summary>
/// ServerData-derived record for one present entry. Its contents arrive as a nested ObjData, so
/// ObjData.ObjNameFromObjData and GetSpritePath can turn obj into a display name and icon path.
/// Dates are kept as raw strings and flags as ints, with no parsing in this class, so callers must
/// interpret them; a null obj would make those helpers throw.
/// </summary>
public class PresentListData : ServerData {
    public int id { get; set; }                                // プレゼントID
    public int kind { get; set; }                              // プレゼント種別
    public int type { get; set; }                              // タイプ
    public int expired_flag { get; set; }                      // 期限切れフラグ
    public int from_user_id { get; set; }                      // 送った人のuser_id
    public int user_id { get; set; }                           // 自分のuser_id
    public int from_user_canbatch_id { get; set; }             // 送った代表CanBatchID
    public string from_user_sns_url { get; set; }              // 送った人のURL
    public int status { get; set; }                            // 状態 0:未受取り 1:プレゼント受取り済み
    public ObjData obj { get; set; }                           // プレゼントの内容
    public string title { get; set; }                          // タイトル
    public string comment { get; set; }                        // コメント
    public string from_date { get; set; }                      // 掲載期間
    public string to_date { get; set; }                        // 掲載期間
    public string insert_date { get; set; }                    // 登録日時
    public string update_date { get; set; }                    // 更新日時

    public PresentListData() {
    }
}
