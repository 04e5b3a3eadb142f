/// <summary>
/// Plain data record for one friend entry; the empty constructor leaves every property at its
/// default until a caller sets it.
/// </summary>
public class FriendListData : ServerData{

	public int friend_id {
		get;
		set;
	}
	public string friend_name {
		get;
		set;
	}
	public int friend_facebook_id {
		get;
		set;
	}
	public int friend_twitter_id {
		get;
		set;
	}
    public int friend_canbatch_id {
        get;
        set;
    }
	public string friend_sns_url { // SNSに公開しているプロフィールのURL
		get;
		set;
	}
	public bool can_present { // フレンドにプレゼントできるかどうか
		get;
		set;
	}
	public bool can_request { // フレンドからクレジットを要請できたかどうか
		get;
		set;
	}

	public FriendListData(){
	}

}
