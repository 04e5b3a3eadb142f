/*
 * ServerData-derived user profile with currency counts and date strings kept raw; sex is stored as
 * an int and read through IsMale and Sex.
 */
using System.Collections.Generic;

public class UserInfo : ServerData {
    public int user_id { get; set; }
    public int name_type { get; set; }
    public int sex { get; set; }
    public bool IsMale {
        get {
            // Only a sex value of 1 counts as male; every other value, including 0, maps to
            // SexType.LADY in Sex.
            return sex == 1;
        }
    }
    public int chara_level_bonus { get; set; }
    public int heart { get; set; }
    public string login_date { get; set; }
    public string user_name { get; set; }
    public int star { get; set; }
    public string last_heart_recover_date { get; set; }
    public int coin { get; set; }
    public string crypted_user_id { get; set; }
    public int canbatch_id { get; set; }
    public int task_id { get; set; }
    public string vip_limit_date { get; set; }
    public string sns_url { get; set; }
    public List<int> sns_list { get; set; }
    public int free_coin { get; set; }
    public int paid_coin { get; set; }

    public SexType Sex {
        get {
            return IsMale ? SexType.MAN : SexType.LADY;
        }
    }
}
