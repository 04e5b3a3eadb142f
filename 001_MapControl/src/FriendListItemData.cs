/// <summary>
/// フレンドListItem用のデータ
/// EndlessListItemDataを継承しおり渡しやすくしている
/// </summary>
public class FriendListItemData : EndlessListItemData
{
    public FriendListData friendListData;
    /// <summary>
    /// Selection flag, false for new entries and flipped by ChengeCheck; rows read it back when
    /// rebound.
    /// </summary>
    public bool isCheck = false;

    public FriendListItemData(FriendListData data)
    {
        this.friendListData = data;
    }

    public int ID { get { return this.friendListData.friend_id; } }
    public string Name { get { return this.friendListData.friend_name; } }

    public void ChengeCheck()
    {
        isCheck = !isCheck;
    }
}
