/// <summary>
/// 招待したフレンド一覧
/// </summary>
public class InvitationListItemData : EndlessListItemData
{
    public FriendListData friendListData;
    /// <summary>
    /// Every entry starts unchecked; ChengeCheck flips it and InvitationListItem mirrors it on its
    /// toggle.
    /// </summary>
    public bool isCheck = false;

    public InvitationListItemData(FriendListData data)
    {
        friendListData = data;
        isCheck = false;
    }

    public int ID { get { return this.friendListData.friend_id; } }
    public string Name { get { return this.friendListData.friend_name; } }

    public void ChengeCheck()
    {
        isCheck = !isCheck;
    }
}
