/// <summary>
/// ソーシャル画面FriendListItem用のデータ
/// EndlessListItemDataを継承しおり渡しやすくしている
/// </summary>
public class FriendMainListItemData : EndlessListItemData
{
    /// <summary>
    /// Source record; ID and Name read friend_id and friend_name from it.
    /// </summary>
    public FriendListData friendListData;
    public FriendMainListItemData(FriendListData data)
    {
        this.friendListData = data;
    }

    public int ID { get { return this.friendListData.friend_id; } }
    public string Name { get { return this.friendListData.friend_name; } }
}
