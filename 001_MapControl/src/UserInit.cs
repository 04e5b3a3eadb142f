/// <summary>
/// ServerData-derived holder; unlike in UserInfo, user_id here is a string.
/// </summary>
public class UserInit : ServerData {
    public string user_id { get; set; }                  // ユーザーID
    public string crypted_user_id { get; set; }          // 暗号用ID
    public int sex { get; set; }                         // 性別

    public UserInit() {

    }
}
