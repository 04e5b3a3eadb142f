/*
 * Shows a friend entry in a recycled list row: collection icon, name and a check toggle whose
 * state is kept on the entry, so the check follows the entry when the row is rebound to another
 * friend.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フレンドListItem用のスクリプト
/// </summary>
public class FriendListItem : EndlessListItem
{
    
    [SerializeField] private Image icon;
    [SerializeField] private Text friendName;
    [SerializeField] private Toggle checkBox;

    public FriendListItemData FriendData {
        get { return (FriendListItemData)this.Data; }
    }

    public int ID { get { return this.FriendData.ID; } }
    public bool IsCheck{ get { return this.FriendData.isCheck; } }

    
    /// <summary>
    /// Data must be FriendListItemData for the FriendData cast to succeed; hiding the icon when no
    /// icon id is set clears one left from the row's previous entry.
    /// </summary>
    public override void SetData(EndlessListItemData data, int dataIndex)
    {
        base.SetData(data, dataIndex);
        if (FriendData.friendListData.friend_canbatch_id != 0)
        {
            icon.gameObject.SetActive(true);
            ResourcesLoader.Instance.LoadCollectionIconSprite(icon, FriendData.friendListData.friend_canbatch_id);
        } else if(FriendData.friendListData.friend_sns_url != string.Empty)
        {
            icon.gameObject.SetActive(false);
        }
        else
        {
            icon.gameObject.SetActive(false);
        }
        this.friendName.text = FriendData.Name;
        this.checkBox.isOn = IsCheck;
    }

    /// <summary>
    /// Flips the flag on the entry, then redraws the toggle from it.
    /// </summary>
    public void ChengeCheckBox()
    {
        FriendData.ChengeCheck();
        this.checkBox.isOn = IsCheck;
    }

}
