/*
 * Shows the detail for one cat, chosen by the master id and owned flag in ToCatDetailWindowPara.
 * For an owned cat it shows the name, level, exp gauge and status, a countdown while on an
 * adventure, and a coin-priced button that ends the adventure or calls back a far cat. For an
 * unowned cat it shows the meeting condition and a buy or event button. OnOpenBeforeAni picks the
 * state and calls SetupUI, which plays the Live2D idle animation and branches by state;
 * OnCharaDataUpdate refreshes the status of an owned cat on each character_list update. Actions
 * that leave the window store CallbackAniEnd and close; OnCloseAniEnd clears Live2D resources,
 * unsubscribes, then runs the callback. The network coroutines poll a busy flag every 0.1 s until
 * their response arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Open parameter: CatID is the master character id, and IsOwner selects the owned or unowned
/// layout.
/// </summary>
public class ToCatDetailWindowPara : WindowParameter
{
    public int CatID;
    public bool IsOwner;

    public ToCatDetailWindowPara(int catID, bool isOwner)
    {
        CatID = catID;
        IsOwner = isOwner;
    }
}

public class MapCatDetailWindow : WindowBase
{
    #region Types
    /// <summary>
    /// Fixed at open from IsOwner; the click handlers use it to ignore buttons that belong to the
    /// other layout.
    /// </summary>
    enum State
    {
        Owner,
        NonOwner,
    }
    /// <summary>
    /// Index 0 is the owned-cat panel and index 1 the unowned panel; OnOpenBeforeAni needs at least
    /// two entries.
    /// </summary>
    [SerializeField] List<GameObject> UIGroup;
    [SerializeField] Text txtName;
    [SerializeField] Text txtStatus;
    [SerializeField] GameObject iconTreasure;
    [SerializeField] RawImage catLive2D;
    [SerializeField] RectTransform objContent;
    [SerializeField] Text txtLevel;
    [SerializeField] Slider gaugeExp;
    [SerializeField] Image btnChangeName;
    [SerializeField] GameObject btnReturn;
    [SerializeField] Text txtCost;
    [SerializeField] Text txtReturnTime;
    [SerializeField] Text txtProfile;
    [SerializeField] GameObject objButtonChangeName;
    #endregion

    #region Constants
    const string TEXT_EXP = "あと{0}";
    const string TEXT_STATUS_NEAR = "近くにいるよ";
    const string TEXT_STATUS_ADVENTURE = "ステキなものを探してるみたい";
    const string TEXT_STATUS_FAR = "姿が見えないよ";
    const string TEXT_RETURN_TIME = "あと{0:D2}:{1:D2}で帰還";

    //id = params.CatIDのネコがデータに存在しなかったら
    const string TEXT_STATUS_NONOWNER = "知らないネコだよ";
    const string TEXT_CONDITION = "出会いの条件\n";

    //BUTTON_REAPPEAR_CAT系
    const string TITLE_APPEAR = "見つかったよ!";
    const string TEXT_APPEAR = "は近くにいるよ";
    const string TEXT_IN_CHARA_REWARD = "\n{0} × {1}";
    const string TITLE_IN_COMMON = "コインが足りない！";
    const string TEXT_IN_COMMON_FAIL = "コインが不足しています\nコインを購入しますか";
    const string TEXT_LEVEL = "{0}/";
    const string NAME_MAX_LEVEL = "MaxLv";
    const string TEXT_GO_ADVENTURE = "\n次のレベルで冒険にいくよ！";
    const string TEXT_GET_STORY = "\n次のレベルで物語が読めるよ！";
    [SerializeField] Text txtCondition;
    [SerializeField] GameObject btnTryGet;
    const string TEXT_BUTTON_EVENT = "イベントに挑戦する";
    const string TEXT_BUTTON_BUY = "購入する";
    #endregion

    #region Public Members
    /// <summary>
    /// The player's record for this cat, matched by master_id; it is null in the NonOwner state,
    /// and Update uses that to skip its work.
    /// </summary>
    protected CharacterList m_UserCharaData;
    protected MasterCharacter m_MasterCharaData;
    protected int m_CatID;

    //for anim
    public Vector2 posProfileMax = new Vector2(-19f, -565f);
    /// <summary>
    /// Min position and minContentHeight are used for a near cat (status 1), whose return button is
    /// hidden. Max values are used for statuses 2 and 3, which show it. The unowned layout uses
    /// only minContentHeight.
    /// </summary>
    public Vector2 posProfileMin = new Vector2(-19f, -410f);
    public float maxContentHeight = 1050f;
    public float minContentHeight = 930f;
    #endregion

    #region Private Members
    private State state;
    /// <summary>
    /// Set by the actions that leave the window and run from OnCloseAniEnd, so the target window
    /// opens after this one has closed.
    /// </summary>
    protected NoParameterDel CallbackAniEnd;
    /// <summary>
    /// Adventure end time, set in SetupStatus for status 2 and counted down in Update.
    /// </summary>
    protected DateTime m_ReturnTime;
    private int now;
    #endregion

    #region WindowBase implementation
    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        // p must be a ToCatDetailWindowPara; any other type gives null and the next line throws.
        ToCatDetailWindowPara para = p as ToCatDetailWindowPara;
        m_CatID = para.CatID;

        // The master record is needed in both states: naming level, max level and profile for
        // owned cats, and name, condition, flag_buy and event_id for unowned ones.
        m_MasterCharaData = DataManager.Instance.GetDataFromList<MasterCharacter>(delegate (MasterCharacter chara)
        {
            return chara.id == m_CatID;
        });

        //APIを通して読み込むのは所持ネコのみ

        UIGroup[0].SetActive(false);
        // Both panels and the rename button are hidden first, so only the branch for the current
        // state turns its parts back on.
        UIGroup[1].SetActive(false);
        objButtonChangeName.SetActive(false);

        if (para.IsOwner) //ownerorNon
        {
            state = State.Owner;
            // The owned record is found by master_id, not by its own id, because CatID is a master
            // id.
            m_UserCharaData = DataManager.Instance.GetDataFromList<CharacterList>(delegate (CharacterList chara)
            {
                return chara.master_id == para.CatID;
            });
            UIGroup[0].SetActive(true);
            objButtonChangeName.SetActive(true);
        }
        else
        {
            state = State.NonOwner;
            m_UserCharaData = null;
            UIGroup[1].SetActive(true);
        }

        SetupUI();
        // クローズした時点で存在しないと判断できるためListenerを削除
        EventManager.Instance.RemoveListener<DataUpdateEventArgs>(OnCharaDataUpdate);
        // Remove-then-add keeps a single subscription even if this instance is opened again before
        // closing.
        EventManager.Instance.AddListener<DataUpdateEventArgs>(OnCharaDataUpdate);
    }

    /// <summary>
    /// 状態ごとのUI初期化
    /// </summary>
    private void SetupUI()
    {
        // If no Live2D data exists for this cat's id, the idle animation plays for the id string
        // "1" instead.
        if (Live2DCharaManager.Instance.IsCharaData(m_CatID.ToString()))
        {
            Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_Idle, m_CatID.ToString(), 0.1f);
        }
        else
        {
            Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_Idle, "1", 0.1f);
        }

        switch (state)
        {
            case State.Owner:
                SetupOwnerUI();
                break;
            case State.NonOwner:
                SetupNonOwnerUI();
                break;
        }
    }
    #endregion        

    #region SetupMethod

    //while(state == Owner)
    private void SetupOwnerUI()
    {
        //ネームプレート
        catLive2D.color = Color.white;
        // Owned cats show the player-given name from the user record, not the master name.
        txtName.text = m_UserCharaData.name;

        //所持キャラがネーム可能なレベルに達していなかったらネームボタンをグレーに
        if (m_UserCharaData.level < m_MasterCharaData.naming_level)
        {
            // Only the button's tint changes here; the level check does not disable the click.
            btnChangeName.color = Color.gray;
        }
        else
        {
            btnChangeName.color = Color.white;
        }

        //Lv/MaxLv
        txtLevel.text = string.Format(TEXT_LEVEL, m_UserCharaData.level);
        // Level and max level are split across two Text objects: the main text shows "5/" and its
        // child named MaxLv shows, say, "30".
        var txtMaxLevel = txtLevel.transform.Find(NAME_MAX_LEVEL).GetComponent<Text>();
        if (txtMaxLevel == null)
        {
            Debug.LogError("Miss Getting Item!");
        }
        else {
            txtMaxLevel.text = m_MasterCharaData.max_level.ToString();
        }

        //Gauge
        int masterCharacterExpMin = MasterCharacterExp.GetMasterExpByLv(m_UserCharaData.level);
        // The gauge covers only the current level's span. If GetMasterExpByLv gives 100 for level
        // 5 and 160 for level 6, and exp is 130, then maxValue is 60, value is 30, and the label
        // shows a remaining 30.
        gaugeExp.maxValue = MasterCharacterExp.GetMasterExpByLv(m_UserCharaData.level + 1) - masterCharacterExpMin;
        gaugeExp.value = m_UserCharaData.exp - masterCharacterExpMin;
        Text txtExp = gaugeExp.transform.Find("Text").GetComponent<Text>();
        if (txtExp != null)
        {
            txtExp.text = string.Format(TEXT_EXP, gaugeExp.maxValue - gaugeExp.value);
        }
        else
        {
            Debug.LogError("txtExp's name Change?");
        }

        //StatusTXT,Icon,BackButtonのSetUp
        SetupStatus();

        // Profile text stores literal backslash-n pairs, which become real line breaks here.
        txtProfile.text = m_MasterCharaData.profile.Replace("\\n", "\n");
    }

    /// <summary>
    /// Builds the status text, icon, return button and layout from status 1 (near), 2 (adventure)
    /// or 3 (far), then appends a hint for the next level's activity. Any other status leaves the
    /// layout untouched, and the text holds only the hint.
    /// </summary>
    private void SetupStatus()
    {
        string text = String.Empty;

        //Status,Icon,BackButtonのSetUp
        switch (m_UserCharaData.status)
        {
            case 1:
                //Text_State_Near
                text = TEXT_STATUS_NEAR;
                iconTreasure.SetActive(false);
                btnReturn.SetActive(false);
                txtProfile.transform.parent.localPosition = posProfileMin;
                objContent.sizeDelta = new Vector2(0F, minContentHeight);
                break;
            case 2:
                //Text_State_Adventure
                text = TEXT_STATUS_ADVENTURE;
                iconTreasure.SetActive(true);
                btnReturn.SetActive(true);

                txtReturnTime.gameObject.SetActive(true);
                // release_end is parsed with MapTimeManager.TIME_FORMAT. The first display shows
                // Hours and Minutes only (a remainder of 1 day 2 h shows 02:00), and Update
                // overwrites it from the next frame.
                m_ReturnTime = DateTime.ParseExact(m_UserCharaData.release_end, MapTimeManager.TIME_FORMAT, null);
                TimeSpan remainTime = m_ReturnTime - DataManager.Instance.GetData<ServerTime>().CulculatedNow;
                txtReturnTime.text = string.Format(TEXT_RETURN_TIME, remainTime.Hours, remainTime.Minutes);

                // While on an adventure, the button's price is the cost of ending the adventure
                // early; for a far cat it is the cost of forcing it to appear.
                txtCost.text = m_UserCharaData.force_release_end_cost.ToString();
                txtProfile.transform.parent.localPosition = posProfileMax;
                objContent.sizeDelta = new Vector2(0F, maxContentHeight);
                break;
            case 3:
                //Text_State_Far
                text = TEXT_STATUS_FAR;
                iconTreasure.SetActive(false);
                btnReturn.SetActive(true);

                txtReturnTime.gameObject.SetActive(false);
                txtCost.text = m_UserCharaData.force_appear_cost.ToString();
                txtProfile.transform.parent.localPosition = posProfileMax;
                objContent.sizeDelta = new Vector2(0F, maxContentHeight);
                break;
        }

        // Activity hints append to the status chosen above; None and unknown values add nothing.
        switch (m_UserCharaData.NextLevelActivity)
        {
            case KindCharaActivity.Adventure:
                text += TEXT_GO_ADVENTURE;
                break;
            case KindCharaActivity.Story:
                text += TEXT_GET_STORY;
                break;
            case KindCharaActivity.None:
            default:
                break;
        }
        txtStatus.text = text;
    }


    void Update()
    {
        if(m_UserCharaData == null)
        {
            return;
        }

        // Status is read from the current record each frame, so after OnCharaDataUpdate swaps in a
        // record with another status, the countdown stops updating.
        switch(m_UserCharaData.status)
        {
            case 2:
                //冒険が終わるまでのカウントダウン
                var now = DataManager.Instance.GetData<ServerTime>().CulculatedNow;

                // Past the end time the label holds at 00:00 rather than going negative.
                if (m_ReturnTime > now)
                {
                    TimeSpan remainTime = m_ReturnTime - now;
                    txtReturnTime.text = string.Format(TEXT_RETURN_TIME, remainTime.Hours, remainTime.Minutes);
                }
                else
                {
                    txtReturnTime.text = string.Format(TEXT_RETURN_TIME, 0, 0);
                }
                break;
        }
    }


    //while(state == NonState)
    private void SetupNonOwnerUI()
    {
        //ネームプレート
        catLive2D.color = Color.gray;
        // Unowned cats show the master name over a grayed Live2D image and the meeting condition.
        txtName.text = m_MasterCharaData.name;
        txtStatus.text = TEXT_STATUS_NONOWNER;
        iconTreasure.SetActive(false);
        txtCondition.text = TEXT_CONDITION + m_MasterCharaData.condition;
        objContent.sizeDelta = new Vector2(0F, minContentHeight);

        // flag_buy 1 always shows the buy button. flag_buy 0 shows the event button only when
        // event_id is nonzero. Other flag_buy values leave btnTryGet as it already was.
        switch (m_MasterCharaData.flag_buy)
        {
            case 0:
                if (m_MasterCharaData.event_id != 0)
                {
                    btnTryGet.SetActive(true);
                    btnTryGet.transform.Find("Text").GetComponent<Text>().text = TEXT_BUTTON_EVENT;
                }
                else
                {
                    btnTryGet.SetActive(false);
                }
                break;
            case 1:
                btnTryGet.SetActive(true);
                btnTryGet.transform.Find("Text").GetComponent<Text>().text = TEXT_BUTTON_BUY;
                break;
        }
    }

    #endregion

    #region ClickEvent

    public void OnClick_Close()
    {
        CloseWindow();
    }

    public void OnClick_ChangeName()
    {
        // The callback writes the new name straight into this window, so the name changes without
        // rebuilding the UI.
        ToChangeNameWindowPara para = new ToChangeNameWindowPara(ChangeNameState.CatName, m_CatID);
        para.OnChangeName = (name) =>
        {
            txtName.text = name;
        };
        MapUIManager.Instance.Open<MapChangeNameWindow>(para);
    }

    /// <summary>
    /// Only the owned state reacts: status 2 ends the adventure, status 3 calls the cat back, and
    /// status 1 does nothing.
    /// </summary>
    public void OnClick_Return()
    {
        if (state != State.Owner)
        {
            return;
        }
        switch (m_UserCharaData.status)
        {
            case 1:
                return;
            case 2:
                StartCoroutine(DoReturnAdventure());
                break;
            case 3:
                StartCoroutine(DoAppear());
                break;
        }
    }

    IEnumerator DoReturnAdventure()
    {
        bool isBusy = false;
        bool isSuccess = true;
        ToTextAndPictWindowPara paraTP = new ToTextAndPictWindowPara();

        // With too few coins, a text window offers the KIND_CREDIT purchase window, and the
        // coroutine ends before any request is sent.
        if (m_UserCharaData.force_release_end_cost > DataManager.Instance.GetData<UserInfo>().coin)
        {
            ToTextWindowPara para = new ToTextWindowPara();
            para = new ToTextWindowPara(TITLE_IN_COMMON,
                                        TEXT_IN_COMMON_FAIL,
                                        TextWindowType.ButtonOK, () =>
                                        {
                                            MapUIManager.Instance.OpenPurchaseWindow(ObjKind.KIND_CREDIT); 
                                        });
            MapUIManager.Instance.Open<TextWindow>(para);
            yield break;
        }

        if (!DataManager.Instance.IsUseLocalData)
        {
            isBusy = true;
            Connections cn = new Connections();
            cn.RequestCharacterReleaseEnd(m_CatID, (result, isError) =>
            {
                // Success needs no error and at least one entry; only the first entry and its
                // first reward are shown.
                if (!isError && result.Count > 0)
                {
                    isSuccess = true;
                    RewardInfoData data = result[0];

                    string text = data.comment;
                    // POPO rewards show only the item name; any other kind also shows the count,
                    // for example "\nname × 3".
                    if (data.reward_list[0].obj_kind != (int)ObjKind.POPO)
                    {
                        text += string.Format(TEXT_IN_CHARA_REWARD,
                                                       ObjData.ObjNameFromObjData(data.reward_list[0]),
                                                       data.reward_list[0].obj_value);
                    }
                    else
                    {
                        text += string.Format("\n{0}",
                                                       ObjData.ObjNameFromObjData(data.reward_list[0]));
                    }

                    paraTP = new ToTextAndPictWindowPara("アイテム発見！",
                                                              text,
                                                              data.reward_list[0], TextWindowType.ButtonOK, null);
                }
                else
                {
                    isSuccess = false;
                }
                isBusy = false;
            });
        }

        // The response arrives on a callback, so the coroutine polls isBusy every 0.1 s and
        // resumes once the callback clears it.
        while (isBusy)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (isSuccess)
        {
            MapUIManager.Instance.Open<TextAndPictWindow>(paraTP);
        }

    }

    IEnumerator DoAppear()
    {
        bool isBusy = false;
        bool isSuccess = true;

        // This coin check opens a plain notice without the purchase shortcut used in
        // DoReturnAdventure.
        if (m_UserCharaData.force_appear_cost > DataManager.Instance.GetData<UserInfo>().coin)
        {
            ToTextWindowPara para = new ToTextWindowPara("コイン不足",
                                                         "コインが足りないよ",
                                                         TextWindowType.ButtonOK, null);
            MapUIManager.Instance.Open<TextWindow>(para);
            yield break;
        }


        if (!DataManager.Instance.IsUseLocalData)
        {
            isBusy = true;
            Connections cn = new Connections();
            cn.RequestCharacterAppear(m_CatID, (result, isError) =>
            {
                if (!isError)
                {
                    // The server's boolean result decides success; an error always counts as
                    // failure.
                    isSuccess = result;
                }
                else
                {
                    isSuccess = false;
                }
                isBusy = false;
            });
        }
        while (isBusy)
        {
            yield return new WaitForSeconds(0.1f);
        }

        //呼び出しに成功したらウィンドウを開く
        if (isSuccess)
        {
            // The message is the cat's player-given name followed by the "is nearby" suffix.
            ToTextWindowPara para = new ToTextWindowPara(TITLE_APPEAR,
                                                         m_UserCharaData.name + TEXT_APPEAR,
                                                         TextWindowType.ButtonOK, null);

            MapUIManager.Instance.Open<TextWindow>(para);
        }
    }

    public void OnClick_TryGet()
    {
        // Only the unowned state reacts. Buying takes precedence over the event when both flag_buy
        // is 1 and event_id is set.
        if (state != State.NonOwner)
        {
            return;
        }
        if (m_MasterCharaData.flag_buy == 1)
        {
            OnOpenGoods();
        }
        else if (m_MasterCharaData.event_id != 0)
        {
            OnOpenEvent();
        }
    }

    private void OnOpenGoods()
    {
        //図鑑ウィンドウを開いてしまうことへの対策
        CallbackAniEnd = () =>
        {
            // The goods window gets an OnClose hook that looks up CatGuideWindow in NowOpenWindows
            // by name and closes it if open.
            WindowParameter para = new WindowParameter();
            para.OnClose = () =>
            {
                if (MapUIManager.Instance.NowOpenWindows.Exists(x => x.WindowName == "CatGuideWindow"))
                {
                    MapUIManager.Instance.NowOpenWindows.Find(x => x.WindowName == "CatGuideWindow").CloseWindow();
                }
            };
            MapUIManager.Instance.Open<CatGoodsWindow>(para);
        };
        CloseWindow();
    }

    private void OnOpenEvent()
    {
        // Linear search for the event whose id equals the cat's event_id; the first match wins.
        var DataList = DataManager.Instance.GetDataList<EventInfoListData>();
        EventInfoListData CatEventData = null;

        for (int i = 0; i < DataList.Count; i++)
        {
            if (DataList[i].id == m_MasterCharaData.event_id)
            {
                CatEventData = DataList[i];
                break;
            }
        }

        // play_status 3 does nothing; 0, 2 and 1 go to the lock, unlock and open handlers; any
        // other value also does nothing.
        if (CatEventData.play_status == 3)
        {
            return;
        }

        else if (CatEventData.play_status == 0)
        {
            OpenLockEvent(CatEventData);
        }

        else if (CatEventData.play_status == 2)
        {
            OpenUnlockEvent(CatEventData);
        }

        else if (CatEventData.play_status == 1)
        {
            OpenOpenEvent(CatEventData);
        }
    }

    /// <summary>
    /// Opens the event window as the current event, with the flag false.
    /// </summary>
    private void OpenOpenEvent(EventInfoListData data)
    {
        //イベント詳細ウィンドウを開く
        CallbackAniEnd = () =>
        {
            ToBigEventWindowPara para = new ToBigEventWindowPara(EventState.NowEvent, false);
            MapUIManager.Instance.OpenEventWindow(data, para);
        };
        CloseWindow();
    }

    /// <summary>
    /// Opens the event window as a past event, with the flag false.
    /// </summary>
    private void OpenUnlockEvent(EventInfoListData data)
    {
        CallbackAniEnd = () =>
        {
            ToBigEventWindowPara para = new ToBigEventWindowPara(EventState.PastEvent, false);
            MapUIManager.Instance.OpenEventWindow(data, para);
        };
        CloseWindow();
    }

    /// <summary>
    /// データパックされていないイベントダウンロード開始
    /// </summary>
    /// <param name="data">Data.</param>
    private void OpenLockEvent(EventInfoListData data)
    {
        CallbackAniEnd = () =>
        {
            ToBigEventWindowPara para = new ToBigEventWindowPara(EventState.PastEvent, true);
            MapUIManager.Instance.OpenEventWindow(data, para);
        };
        CloseWindow();
    }

    public override void OnCloseAniEnd()
    {
        // Live2D resources are cleared and the listener removed before the deferred callback opens
        // any next window; the base close runs last.
        SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.ClearResources(AssetLoader.Type.Live2DResources);
        // クローズした時点で存在しないと判断できるためListenerを削除
        EventManager.Instance.RemoveListener<DataUpdateEventArgs>(OnCharaDataUpdate);
        if (CallbackAniEnd != null)
        {
            CallbackAniEnd();
        }
        base.OnCloseAniEnd();
    }


    private void OnCharaDataUpdate(DataUpdateEventArgs e)
    {
        // Only character_list updates in the owned state refresh; other APIs, and the unowned
        // state, have no record to refresh.
        if (e.Api != ApiDefine.character_list || state != State.Owner)
        {
            return;
        }
        // The record is fetched again by the previous record's master_id. Only SetupStatus runs
        // afterward, so name, level and exp keep their values from the open.
        m_UserCharaData = DataManager.Instance.GetDataFromList<CharacterList>(delegate (CharacterList chara)
        {
            return chara.master_id == m_UserCharaData.master_id;
        });
        SetupStatus();
    }
    #endregion

    public void OnClick_Chara()
    {
        if (state != State.Owner)
        {
            return;
        }
        // Random.Range with ints excludes its maximum, so the range covers 1 through
        // CatAnimationValue: a value of 3 yields 1, 2 or 3.
        int random = UnityEngine.Random.Range(1, Live2DCharaManager.Instance.CatAnimationValue + 1);
        Live2DCharaManager.Instance.PlayAni(string.Format(Live2DCharaManager.Ani_On_Click, random.ToString()), null, 0.1f);
    }
}
