/*
 * Shows the player's pending gifts or their already-received gifts in a scrolling list, and lets
 * them claim one gift or all of them. Opening selects the pending state, wires item clicks, then
 * starts a coroutine that fetches the list for the current state, rebuilds m_Datas keyed by gift
 * id and fills the list. Each claim coroutine sends a request and polls a busy flag every 0.1
 * seconds until the callback clears it. It then either shows a result popup and refreshes the
 * list, or shows a failure message. m_State decides which list is loaded and whether claiming does
 * anything.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MapPresentWindow : WindowBase
{
    [SerializeField] protected Text m_TextTitle;
    [SerializeField] protected EndlessList m_EndlessList;
    [SerializeField] protected Button m_BtnReceiveAll;  // 「すべて受け取る」ボタン
    [SerializeField] private GameObject objButtonCover; // 受取済みリスト表示中に押せないようにするカバー
    [SerializeField] private Text txtNonItem;           // アイテムが存在しないことを表す

    [SerializeField] private List<Button> btnChangeState; // 受取済みリストか普通のリストか変える

    /// <summary>
    /// Current tab: ACCEPT is the pending list and RECEIVED the history. Every fetch, click handler
    /// and UI setup branches on it.
    /// </summary>
    protected PresentWindowState m_State;

    private const string TITLE_IN_RECEIVED = "受領済み一覧";
    private const string TITLE_IN_ACCEPT = "お届け物";
    private const string TEXT_BUTTON_IN_RECEIVED = "未受取";
    private const string TEXT_BUTTON_IN_ACCEPT = "受取済み";

    private const string TITLE_IN_COMMON = "プレゼント受取";
    private const string TEXT_SUCCESS_RECEIVE = "{0} × {1}";
    private const string TEXT_SUCCESS_SEND = "フレンドにハートを送りました";
    private const string TEXT_FAIL_RECEIVE = "所持数をオーバーするため\n受け取ることができません";
    private const string TEXT_NO_PRESENT = "すべて受取済みです";
    private const string TEXT_NO_RECEIVED = "受取済みのお届け物は\nありません";

    /// <summary>
    /// Gifts currently shown, keyed by gift id. Each fetch replaces the whole dictionary, and a
    /// single successful claim removes one entry.
    /// </summary>
    protected Dictionary<int, PresentListItemData> m_Datas = new Dictionary<int, PresentListItemData>();

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);

        isWaitingData = true;

        m_State = PresentWindowState.ACCEPT;
        SetupUI(m_State);

        // Item clicks are routed to OnClick_Item, which ignores them outside the pending state.
        m_EndlessList.Init(OnClick_Item);

        StartCoroutine(FetchDataFromServer());
    }

    private IEnumerator FetchDataFromServer()
    {
        // Stays false when local data is used, so the wait loop below is skipped and the stored
        // list is read at once.
        bool isBusy = false;
        if (!DataManager.Instance.IsUseLocalData)
        {
            isBusy = true;
            Connections webapi = new Connections();

            switch (m_State)
            {
                case PresentWindowState.ACCEPT:
                    webapi.GetPresentList((List<PresentListData> result, bool isError) => {
                        if (!isError)
                        {
                            DataManager.Instance.UpdateDataList(ApiDefine.present_list, result);
                        }
                        isBusy = false;
                    });
                    break;
                case PresentWindowState.RECEIVED:
                    webapi.GetPresentReceivedList((List<PresentListData> result, bool isError) => {
                        if (!isError)
                        {
                            DataManager.Instance.UpdateDataList(ApiDefine.present_received_list, result);
                        }
                        isBusy = false;
                    });
                    break;
                default:
                    Debug.LogError("State is Wrong");
                    yield break;
            }
        }
        // Polls every 0.1 seconds until the request callback clears isBusy. On an error the
        // callback still clears it, and the list already held by DataManager is used.
        while (isBusy)
        {
            yield return new WaitForSeconds(0.1f);
        }

        List<PresentListData> presentDatas = DataManager.Instance.GetDataList<PresentListData>();
        // A null list ends the coroutine before m_Datas or the visible list are touched.
        if (presentDatas == null)
        {
            Debug.LogError("Getting Data is misstake!");
            yield break;
        }

        m_Datas = new Dictionary<int, PresentListItemData>();

        // データの構築
        for (int i = presentDatas.Count - 1; i >= 0; i--)
        {
            // The walk runs from last to first, so when two entries share an id the lower index is
            // written last and wins; e.g. ids [7, 7] keep presentDatas[0].
            int id = presentDatas[i].id;
            m_Datas[id] = new PresentListItemData(presentDatas[i]);
            m_Datas[id].ObjName = ObjData.ObjNameFromObjData(presentDatas[i].obj);
            // Every entry loaded in the RECEIVED state is flagged as received, and pending entries
            // are not.
            m_Datas[id].IsReceived = ((m_State != PresentWindowState.ACCEPT) ? true : false);
        }
        
        SetupList();
        OnReceiveDataFromServer();
        yield break;
    }

    private void SetupList()
    {
        // Clears first so a refetch or a single removal leaves no stale rows. An empty m_Datas
        // shows a state-specific empty message instead of rows.
        m_EndlessList.ClearAllItem();
        if(m_Datas.Count <= 0)
        {
            txtNonItem.gameObject.SetActive(true);
            if(m_State == PresentWindowState.ACCEPT)
            {
                txtNonItem.text = TEXT_NO_PRESENT;
            }
            else
            {
                txtNonItem.text = TEXT_NO_RECEIVED;
            }
            return;
        }
        else
        {
            txtNonItem.gameObject.SetActive(false);
        }
        foreach (KeyValuePair<int, PresentListItemData> data in m_Datas)
        {
            m_EndlessList.AddData(data.Value);
        }
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }

    public void OnClick_ReceiveAll()
    {
        // Only acts in the pending state with at least one gift held; otherwise the click is
        // ignored.
        if (m_State != PresentWindowState.ACCEPT)
        {
            return;
        }
        if (m_Datas == null || m_Datas.Count <= 0)
        {
            return;
        }

        StartCoroutine(ReceiveAll());
    }

    public void OnClick_Item(EndlessListItem item)
    {
        // 受取済みリストでは何もしない
        if (m_State != PresentWindowState.ACCEPT)
        {
            return;
        }

        Debug.Log(TITLE_IN_COMMON);
        // The row's data is cast to PresentListItemData and passed to the single-claim coroutine.
        PresentListItemData data = item.Data as PresentListItemData;
        StartCoroutine(ReceiveOneItem(data));
    }

    /// <summary>
    /// Sends one claim request and waits on isBusy, as the fetch does. With local data no request
    /// is sent and isSuccess stays true, so the gift is treated as claimed. On success the popup is
    /// shown, the gift is dropped from m_Datas and the list is rebuilt locally with no refetch.
    /// </summary>
    private IEnumerator ReceiveOneItem(PresentListItemData data)
    {
        bool isBusy = false;
        bool isSuccess = true;
        if (!DataManager.Instance.IsUseLocalData)
        {
            isBusy = true;

            Connections webapi = new Connections();
            webapi.RequestPresentReceive(data.presentListData, (List<PresentReceiveData> result, bool isError) => {
                isSuccess = !isError;
                if (!isError)
                {
                    DataManager.Instance.UpdateDataList(ApiDefine.present_receive, result);

                    List<PresentReceiveData> receiveList = DataManager.Instance.GetDataList<PresentReceiveData>();
                    // A single claim is expected to return exactly one result entry.
                    if (receiveList == null || receiveList.Count != 1)
                    {
                        return;
                    }

                    isSuccess = CheckSuccessReceive(receiveList);
                }
                isBusy = false;
            });
        }
        while (isBusy)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (isSuccess)
        {
            SuccessReceiveOneItem(data);
            m_Datas.Remove(data.ID);
            SetupList();
        }
        else
        {
            FailReceive();
        }
    }

    /// <summary>
    /// Claims every pending gift in one request. Any result entry marked true makes the whole call
    /// count as a success.
    /// </summary>
    private IEnumerator ReceiveAll()
    {
        bool isBusy = false;
        bool isSuccess = true;
        if (!DataManager.Instance.IsUseLocalData)
        {
            isBusy = true;

            Connections webapi = new Connections();
            webapi.RequestPresentReciveAll((List<PresentReceiveData> result, bool isError) => {
                isSuccess = !isError;
                if (!isError)
                {
                    DataManager.Instance.UpdateDataList(ApiDefine.present_receive_all, result);

                    List<PresentReceiveData> receiveList = DataManager.Instance.GetDataList<PresentReceiveData>();
                    if (receiveList == null)
                    {
                        return;
                    }

                    isSuccess = CheckSuccessReceive(receiveList);
                }
                isBusy = false;
            });
        }
        while (isBusy)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (isSuccess)
        {
            // The summary must be built before the refetch, because FetchDataFromServer replaces
            // m_Datas with the new pending list.
            SuccessReceiveAll();
            StartCoroutine(FetchDataFromServer());
        }
        else
        {
            FailReceive();
        }
    }

    private bool CheckSameData(PresentListData listData, PresentReceiveData receiveData)
    {
        // A listed gift matches a claim result only when both kind and id are equal.
        return (listData.kind == receiveData.kind && listData.id == receiveData.id);
    }

    /// <summary>
    /// 結果を見て、成功しているなら true
    /// ユーザー情報を更新
    /// </summary>
    /// <param name="list"></param>
    private bool CheckSuccessReceive(List<PresentReceiveData> list)
    {
        // Returns true at the first entry whose result is set, after starting a user info refresh
        // that is not waited for. An empty list, or one with no successful entry, returns false.
        for (int i = 0;  i < list.Count; i++)
        {
            if (list[i].result)
            {
                Connections webapi = new Connections();
                webapi.GetUserInfo((UserInfo info, bool isErrorInfo) => {
                    if (!isErrorInfo)
                    {
                        DataManager.Instance.UpdateData(ApiDefine.user_info, info);
                    }
                }, true);
                return true;
            }
        }
        return false;
    }

    private void SuccessReceiveOneItem(PresentListItemData data)
    {
        ObjData obj = data.Obj;
        string message;

        // Picks the popup text by item kind. POPO shows only the item name, heart requests show
        // the sent-hearts message, and anything else shows name and count; e.g. obj_value 3 gives
        // the name followed by "× 3".
        if (obj.obj_kind == (int)ObjKind.POPO)
        {
            message = string.Format(data.ObjName);
        }
        else if (obj.obj_kind != (int)ObjKind.KIND_HEART_RQUEST)
        {
            message = string.Format(TEXT_SUCCESS_RECEIVE, data.ObjName, obj.obj_value);
        }
        else
        {
            message = string.Format(TEXT_SUCCESS_SEND);
        }
        ToTextAndPictWindowPara para = new ToTextAndPictWindowPara(TITLE_IN_COMMON, message, obj, TextWindowType.ButtonOK, null);
        MapUIManager.Instance.Open<TextAndPictWindow>(para);
    }

    private void SuccessReceiveAll()
    {
        // Keeps the held gifts whose kind and id appear in the results with result set, merges
        // them per object and opens the claim-all summary with that list.
        List<ObjData> uiList = new List<ObjData>();
        List<PresentReceiveData> receiveList = DataManager.Instance.GetDataList<PresentReceiveData>();

        // 渡されたリストと成功したリスト情報を付きあわせて、出力UIに渡す
        foreach (PresentListItemData data in m_Datas.Values)
        {
            if (data == null)
            {
                continue;
            }
            foreach (PresentReceiveData receive in receiveList)
            {
                if(CheckSameData(data.presentListData, receive) && receive.result)
                {
                    AddUIList(data.Obj, ref uiList);
                }
            }
        }

        ToAcceptAllWinfowPara para = new ToAcceptAllWinfowPara(uiList);
        MapUIManager.Instance.Open<MapAcceptAllWindow>(para);
    }

    private void AddUIList(ObjData obj,ref List<ObjData> uiList)
    {
        // Merges by obj_kind and obj_id, adding obj_value to the first match; e.g. values 100 then
        // 50 for the same object leave one entry worth 150. The first ObjData added is the one
        // kept, and its obj_value is changed in place.
        for (int i = 0; i < uiList.Count; i++)
        {
            if(uiList[i].obj_kind == obj.obj_kind && uiList[i].obj_id == obj.obj_id)
            {
                uiList[i].obj_value += obj.obj_value;
                return;
            }
        }
        uiList.Add(obj);
    }

    private void FailReceive()
    {
        // 所持数オーバーによって受け取れなかった
        ToTextWindowPara para = new ToTextWindowPara(TITLE_IN_COMMON, TEXT_FAIL_RECEIVE, TextWindowType.ButtonOK, null);
        MapUIManager.Instance.Open<TextWindow>(para);
    }

    public void OnClick_Received(int stateNum)
    {
        // stateNum comes from the tab button and is cast to PresentWindowState.
        PresentWindowState nextState = (PresentWindowState)stateNum;

        // Choosing the tab already shown logs an error and does nothing. Otherwise the UI is
        // switched and the list for the new state is fetched.
        if (m_State == nextState)
        {
            Debug.LogError("Change Same State!");
            return;
        }
        m_State = nextState;
        SetupUI(m_State);
        StartCoroutine(FetchDataFromServer());
    }

    private void SetupUI(PresentWindowState state)
    {
        // Index 0 of btnChangeState is the pending tab and index 1 the received tab, so the list
        // needs at least two buttons. The button of the active tab is disabled. In the received
        // state the claim-all button is also disabled and the cover is shown. Any other state
        // leaves the UI unchanged.
        switch (state)
        {
            case PresentWindowState.ACCEPT:
                m_TextTitle.text = TITLE_IN_ACCEPT;
                btnChangeState[0].interactable = false;
                btnChangeState[1].interactable = true;
                objButtonCover.SetActive(false);
                m_BtnReceiveAll.interactable = true;
                break;
            case PresentWindowState.RECEIVED:
                m_TextTitle.text = TITLE_IN_RECEIVED;
                btnChangeState[0].interactable = true;
                btnChangeState[1].interactable = false;
                objButtonCover.SetActive(true);
                m_BtnReceiveAll.interactable = false;
                break;
            default:
                break;
        }
    }
}
