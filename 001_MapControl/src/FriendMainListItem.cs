/*
 * Shows a friend entry in a recycled list row with its collection icon and name, redrawn each time
 * the row is bound to another entry.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ソーシャル画面FriendListItem用のスクリプト
/// </summary>
public class FriendMainListItem : EndlessListItem
{
    [SerializeField] private Image icon;
    [SerializeField] private Text friendName;

    /// <summary>
    /// Only FriendMainListItemData can be bound to this row; other data types fail this cast.
    /// </summary>
    public FriendMainListItemData FriendData {
        get { return (FriendMainListItemData)this.Data; }
    }

    public int ID { get { return this.FriendData.ID; } }

    public override void SetData(EndlessListItemData data, int dataIndex)
    {
        base.SetData(data, dataIndex);
        // Collection icon when one is set; otherwise the icon is hidden, with or without
        // an SNS URL.
        if (FriendData.friendListData.friend_canbatch_id != 0)
        {
            icon.gameObject.SetActive(true);
            ResourcesLoader.Instance.LoadCollectionIconSprite(icon, FriendData.friendListData.friend_canbatch_id);
        }
        else if (FriendData.friendListData.friend_sns_url != string.Empty)
        {
            icon.gameObject.SetActive(false);
        }
        else
        {
            icon.gameObject.SetActive(false);
        }
        this.friendName.text = FriendData.Name;
    }
}
