/*
 * Shows an invited friend in a recycled list row with icon, name and a check toggle, keeping the
 * checked state on the entry so it follows the entry across rebinding.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvitationListItem : EndlessListItem
{
    [SerializeField] private Image icon;
    [SerializeField] private Text name;
    [SerializeField] private Toggle checkBox;
    
    public InvitationListItemData FriendData
    {
        get { return (InvitationListItemData)this.Data; }
    }

    public int ID { get { return this.FriendData.ID; } }
    public bool IsCheck { get { return this.FriendData.isCheck; } }

    /// <summary>
    /// Data must be InvitationListItemData for the FriendData cast to succeed.
    /// </summary>
    public override void SetData(EndlessListItemData data, int dataIndex)
    {
        base.SetData(data, dataIndex);
        // The icon is reactivated when an icon id is present, since a recycled view may have
        // hidden it.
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
        this.name.text = FriendData.Name;
        // Set from the entry, so a row rebound to another friend shows that friend's state.
        this.checkBox.isOn = IsCheck;
    }

    /// <summary>
    /// Flips the entry's flag and redraws the toggle.
    /// </summary>
    public void ChengeCheckBox()
    {
        FriendData.ChengeCheck();
        this.checkBox.isOn = IsCheck;
    }
}
