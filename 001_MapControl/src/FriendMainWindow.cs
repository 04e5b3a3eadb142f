/*
 * Shows the player's friend list and the Facebook/Twitter link state, and lets the player toggle
 * each link or open the invitation and heart windows. On open, both button labels are set to OFF
 * and SNSConnect.Init calls SetupUI once it is ready. SetupUI marks each SNS the server's sns_list
 * records, logs out any SDK session the server does not list, and fills the list through
 * SetupList. Each toggle handler changes isConectSNS and its label only in its success callback,
 * then refreshes user info and the friend list through UpdateFriendData.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FriendMainWindow : WindowBase
{
    [SerializeField]
    EndlessList endlessList;

    [SerializeField]
    GameObject objNoFriend;

    [SerializeField]
    List<Text> txtSNSButons;

    SNSConnect connect;
    private const string TEXT_CONECT_ON = "連携ON";
    private const string TEXT_CONECT_OFF = "連携OFF";

    const string TITLE_NO_CONNECT = "SNS連携をしよう";
    const string TEXT_NO_CONNECT = "TwitterやFacebookと\n連携すると友達を招待\n" +
        "できるようになります";

    /// <summary>
    /// Index 0 is Facebook and index 1 is Twitter, matching sns_list codes 1 and 2 minus one; the
    /// same list instance is handed to the invitation window.
    /// </summary>
    List<bool> isConectSNS = new List<bool>{ false, false };

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        // SetupList calls OnReceiveDataFromServer once the list has been built.
        isWaitingData = true;

        connect = new SNSConnect();
        // Labels start as OFF and change to ON only after SetupUI has read the server's state.
        txtSNSButons[0].text = TypeTransferWay.Facebook.ToString() + TEXT_CONECT_OFF;
        txtSNSButons[1].text = TypeTransferWay.Twitter.ToString() + TEXT_CONECT_OFF;
        // SetupUI runs as the Init callback, so connect must be assigned before this call.
        connect.Init(SetupUI);
    }


    private void SetupUI()
    {
        var data = SingletonDontDestroyMonoBehaviour<DataManager>.
          Instance.GetData<UserInfo>();
        // A fresh list, so flags from an earlier pass do not survive.
        isConectSNS = new List<bool> { false, false };
        if (data.sns_list.Count > 1)
        {
            // The loop starts at index 1, so entry 0 of sns_list is never read; for example, {x,
            // 2} marks only Twitter, and a list of one entry marks nothing.
            for (var i = 1; i < data.sns_list.Count; i++)
            {
                switch (data.sns_list[i])
                {
                    case 1:
                        if (!connect.IsFacebookConnect)
                            Debug.LogError("No Connect Facebook!");
                        // The server's entry sets the flag even when the SDK reports no session;
                        // that mismatch is only logged.
                        isConectSNS[data.sns_list[i] - 1] = true;
                        txtSNSButons[0].text = TypeTransferWay.Facebook.ToString() + TEXT_CONECT_ON;
                        break;
                    case 2:
                        if (!connect.IsTwitterConnect)
                            Debug.LogError("No Connect Twitter!");
                        isConectSNS[data.sns_list[i] - 1] = true;
                        txtSNSButons[1].text = TypeTransferWay.Twitter.ToString() + TEXT_CONECT_ON;
                        break;
                    default:
                        Debug.LogError("Only Facebook or Twitter!");
                        break;
                }
            }
        }
        // Second pass: for each SNS the server does not record as linked, any live SDK session is
        // logged out so the SDK agrees with the server.
        for (var i = 0; i < isConectSNS.Count; i++)
        {
            if (!isConectSNS[i])
            {
                switch (i)
                {
                    case 0:
                        if (connect.IsFacebookConnect)
                        {
                            Debug.LogError("Connect Facebook!");
                            connect.OnlyLogout(TypeTransferWay.Facebook);
                        }
                        break;
                    case 1:
                        if (connect.IsTwitterConnect)
                        {
                            Debug.LogError("Connect Twitter!");
                            connect.OnlyLogout(TypeTransferWay.Twitter);
                        }
                        break;
                    default:
                        Debug.LogError("Only Facebook or Twitter!");
                        break;
                }
            }
        }

        endlessList.Init(null);
        SetupList();
    }

    private void SetupList()
    {
        var list = SingletonDontDestroyMonoBehaviour<DataManager>.
            Instance.GetDataList<FriendListData>();

        // Clearing first lets SetupList run again after each link toggle without duplicating rows.
        endlessList.ClearAllItem();
        objNoFriend.SetActive(false);
        // A null or empty list shows the no-friends placeholder instead of rows.
        if (list == null || list.Count <= 0)
        {
            objNoFriend.SetActive(true);
            //友達が0人です...
        }
        else
        {
            for (var i = 0; i < list.Count; i++)
                AddListItem(list[i]);
        }
        // Reached on both the empty and the filled path.
        OnReceiveDataFromServer();
    }

    void AddListItem(FriendListData data)
    {
        FriendMainListItemData item = new FriendMainListItemData(data);
        endlessList.AddData(item);
    }

    public void OnClick_Return()
    {
        CloseWindow();
    }

    public void OnClick_Invitation()
    {
        // The invitation window opens only if at least one SNS is flagged; otherwise a text window
        // explains that linking is needed.
        if (isConectSNS.Exists((p) => { return p == true; }))
            MapUIManager.Instance.Open<FriendInvitationWindow>(new ToInvitationWindowPara(isConectSNS));
        else
            MapUIManager.Instance.Open<TextWindow>(new ToTextWindowPara(TITLE_NO_CONNECT, TEXT_NO_CONNECT,
                TextWindowType.ButtonOK, null));
    }

    public void OnClick_AskHeart()
    {
        // In local-data mode the heart buttons do nothing.
        if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsUseLocalData)
            return;

        Connections connect = new Connections();
        // The friend list is fetched again, and the heart window opens only from the fetch
        // callback.
        connect.GetFriendList(() =>
        {
            var para = new ToHeartRelatedWindowPara(TypeActionForHeart.ASK);
            MapUIManager.Instance.Open<FriendHeartRelatedWindow>(para);
        });
    }

    public void OnClick_SendHeart()
    {
        if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsUseLocalData)
            return;

        Connections connect = new Connections();
        connect.GetFriendList(() =>
        {
            var para = new ToHeartRelatedWindowPara(TypeActionForHeart.SEND);
            MapUIManager.Instance.Open<FriendHeartRelatedWindow>(para);
        });
    }

    public void OnClick_Twitter()
    {
        // The flag decides whether to unlink or link; if the SDK state disagrees with the flag,
        // the mismatch is logged and nothing changes.
        if (isConectSNS[1])
        {
            if (!connect.IsTwitterConnect)
            {
                Debug.LogError("No Connect Twitter!");
                return;
            }
            // Label, flag and refresh run only in the removal callback.
            connect.TwitterRemove(() =>
            {
                txtSNSButons[1].text = TypeTransferWay.Twitter.ToString() + TEXT_CONECT_OFF;
                isConectSNS[1] = false;
                UpdateFriendData();
            });
        }
        else
        {
            if (connect.IsTwitterConnect)
            {
                Debug.LogError("Connect Twitter!");
                return;
            }
            connect.TwitterConnect(TypeTransfer.Transfer, () =>
            {
                txtSNSButons[1].text = TypeTransferWay.Twitter.ToString() + TEXT_CONECT_ON;
                isConectSNS[1] = true;
                UpdateFriendData();
            });
        }
    }

    void UpdateFriendData()
    {
        // Both server requests are skipped in local-data mode.
        if (!SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsUseLocalData)
        {
            Connections conect = new Connections();
            conect.GetUserInfo((info, isError) =>
            {
                // On error the stored user info is left unchanged.
                if (isError) return;
                SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, info);
            }, true);
        }

        if (!SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsUseLocalData)
        {
            Connections conect = new Connections();
            // The list is rebuilt from DataManager after the friend-list request calls back.
            conect.GetFriendList(() => SetupList());
        }
    }

    public void OnClick_Facebook()
    {
        // Same flow as OnClick_Twitter, using index 0 and the Facebook calls.
        if (isConectSNS[0])
        {
            if (!connect.IsFacebookConnect)
            {
                Debug.LogError("No Connect Facebook!");
                return;
            }
            connect.FacebookRemove(() =>
            {
                txtSNSButons[0].text = TypeTransferWay.Facebook.ToString() + TEXT_CONECT_OFF;
                isConectSNS[0] = false;
                UpdateFriendData();
            });
        }
        else
        {
            if (connect.IsFacebookConnect)
            {
                Debug.LogError("Connect Facebook!");
                return;
            }
            connect.FacebookConnect(TypeTransfer.Transfer, () =>
            {
                txtSNSButons[0].text = TypeTransferWay.Facebook.ToString() + TEXT_CONECT_ON;
                isConectSNS[0] = true;
                UpdateFriendData();
            });
        }
    }
}
