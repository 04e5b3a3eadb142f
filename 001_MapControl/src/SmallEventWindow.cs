/*
 * Shows a small event's details from the EventInfoData held in DataManager: banner, name, rule
 * text, time left and one reward sheet at a time. On open it checks the event type and picks the
 * first reward marked as next. SetupRewardSheet then fills the icon, amount, progress text, slider
 * and the next/back button label for the current index. Play, ranking and rule buttons open other
 * windows through MapUIManager; Play closes this window first and opens the stage window from
 * OnCloseAniEnd through CallbackEndAni.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SmallEventWindow : WindowBase
{
    #region SerializeField

    [SerializeField]
    private Text txtTitle;
    [SerializeField]
    protected Image m_EventBannar;
    [SerializeField]
    protected Text m_TextRule;
    [SerializeField]
    protected Text m_TextLimit;
    [SerializeField]
    protected Image m_IconReward;
    [SerializeField]
    protected Text m_ValueReward;
    [SerializeField]
    protected Text m_TextClearState;
    [SerializeField]
    protected Slider m_SliderClearState;
    [SerializeField]
    private Text txtButtonNextReward;

    #endregion
    
    #region private 変数

    protected EventInfoData m_Data;
    /// <summary>
    /// Index into m_Data.reward of the sheet on screen; SetupRewardSheet reads it and
    /// OnClick_NextReward moves it forward, wrapping around.
    /// </summary>
    protected int m_NumRewardSheet;

    protected NoParameterDel CallbackEndAni;

    #endregion

    private const string TIME_FORMAT_TEXT = "yyyy-MM-dd HH:mm:ss";
    private const string TEXT_LIMIT = "あと{0:D2}日{1:D2}時間";
    private const string TEXT_STATE_NO_COMPLETE = "NEXT PRESENT";
    private const string TEXT_STATE_COMPLETE = "COMPLETE";
    private const string TEXT_CLEAR_STATE = "{0:#,0}/{1:#,0}";
    private const string TITLE_RULE = "ルール";
    
    private const string TEXT_BTB_NEXT_REWARD = "次へ";
    private const string TEXT_BTB_RETURN_REWARD = "戻る";

    private ToSmallEventWindowPara para;
    private bool isOpen;

    public override void OnOpenAniEnd()
    {
        base.OnOpenAniEnd();
        isOpen = true;
    }

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        isOpen = true;
        isWaitingData = true;
        // The banner sprite comes from the parameter; everything else comes from the event data
        // read from DataManager.
        para = p as ToSmallEventWindowPara;
        m_Data = DataManager.Instance.GetData<EventInfoData>();
        
        SetupUI();
        OnReceiveDataFromServer();

        base.OnOpenBeforeAni(p);
    }

    private void SetupUI()
    {
        // An event of another type closes the window before any field is filled.
        if (m_Data.evntType != EventType.SmallEvent)
        {
            Debug.LogError("This is Not Small Event!");
            CloseWindow();
            return;
        }

        m_EventBannar.sprite = para.Banner;
        txtTitle.text = m_Data.name;
        
        m_TextRule.text = m_Data.rule;
        m_TextLimit.text = GetFinishDay();
        
        m_NumRewardSheet = 0;

        if (m_Data.reward.Count <= 0)
        {
            Debug.LogError("No Reward Data!");
            return;
        }

        // Scans for the first reward flagged is_next_reward; with flags false, false, true it
        // stops at 2, and if none is flagged it falls back to 0.
        while (!m_Data.reward[m_NumRewardSheet].is_next_reward)
        {
            m_NumRewardSheet++;
            if (m_NumRewardSheet >= m_Data.reward.Count)
            {
                m_NumRewardSheet = 0;
                break;
            }
        }
        
        SetupRewardSheet();
    }

    private void SetupRewardSheet()
    {
        var reward = m_Data.reward[m_NumRewardSheet];
        // Only the first object of the reward is shown.
        var item = reward.next_reward_obj[0];
        ResourcesLoader.Instance.LoadIconSprite(m_IconReward, (ObjKind)item.obj_kind, item.obj_id);
        m_ValueReward.text = item.obj_value.ToString();
        
        var clearValue = m_Data.current_reward_point;
        // The text caps the points at the threshold, e.g. 1500 of 1000 reads 1,000/1,000; the
        // slider gets the raw value, and Slider clamps it to maxValue itself.
        if (clearValue > reward.next_reward_point) clearValue = reward.next_reward_point;
        
        m_TextClearState.text = string.Format(TEXT_CLEAR_STATE, clearValue, reward.next_reward_point);
        m_SliderClearState.maxValue = reward.next_reward_point;
        m_SliderClearState.value = m_Data.current_reward_point;

        // The last sheet labels the button 戻る because the next press wraps to sheet 0; earlier
        // sheets label it 次へ.
        if (m_NumRewardSheet + 1 == m_Data.reward.Count)
        {
            txtButtonNextReward.text = TEXT_BTB_RETURN_REWARD;
        }
        else if (m_NumRewardSheet + 1 < m_Data.reward.Count)
        {
            txtButtonNextReward.text = TEXT_BTB_NEXT_REWARD;
        }
    }

    private string GetFinishDay()
    {
        // to_date must match yyyy-MM-dd HH:mm:ss exactly or ParseExact throws; the span to the
        // server-derived now is shown as two-digit days and hours, e.g. 3 days 5 hours gives
        // あと03日05時間.
        var fromDay = DateTime.ParseExact(m_Data.to_date, TIME_FORMAT_TEXT, null);
        TimeSpan span = fromDay - DataManager.Instance.GetData<ServerTime>().CulculatedNow;
        
        return string.Format(TEXT_LIMIT, span.Days, span.Hours);
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }

    public void OnClick_Play()
    {
        // With no next stage, a congratulation text window opens instead and this window stays
        // open.
        if (m_Data.next_stage == null)
        {
            Debug.LogError("No stage!");
            var para = new ToTextWindowPara("おめでとう", 
                "公開中の全ステージを\nクリアしました\n新ステージの配信を\nお待ちください！", TextWindowType.ButtonOK);
            MapUIManager.Instance.Open<TextWindow>(para);
            return;
        }

        // The stage window opens only after this window's close animation ends.
        CallbackEndAni = () =>
        {
            ToStageWindowPara para = new ToStageWindowPara(m_Data.next_stage,
                ToStageWindowPara.From.Map);
            MapUIManager.Instance.Open<MapStageWindiow>(para);
        };
        CloseWindow();
    }

    public void OnClick_NextReward()
    {
        m_NumRewardSheet++;
        if (m_NumRewardSheet >= m_Data.reward.Count)
        {
            m_NumRewardSheet = 0;
        }
        SetupRewardSheet();
    }

    public void OnClick_Ranking()
    {
        FetchRankingData();
    }

    private void FetchRankingData()
    {
        var connections = new Connections();
        // Ranking is fetched only when local data is not in use; otherwise the button does
        // nothing.
        if (!DataManager.Instance.IsUseLocalData)
        {
            connections.GetRankingSetEvent(m_Data.id,
                (result, isError) =>
                {
                    if (isError || result == null)
                    {
                        Debug.LogError("NoData!");
                        return ;
                    }

                    // The ranking result is stored in DataManager before the ranking window opens
                    // with the event end date and id.
                    DataManager.Instance.SetData(result);
                    var para = new ToEventRankingWindowPara(DateTime.ParseExact(m_Data.to_date, 
                        TIME_FORMAT_TEXT, null), m_Data.id);
                    MapUIManager.Instance.Open<EventRankingWindow>(para);
                });
        }
    }

    public override void OnCloseAniEnd()
    {
        if (CallbackEndAni != null)
        {
            CallbackEndAni();
        }
        base.OnCloseAniEnd();
    }

    public void OnClick_Rule()
    {
        var userInfo = DataManager.Instance.GetData<UserInfo>();
        // The rule page URL is built from the user's crypted id and the event id.
        var para = new ToWebViewWindowPara(TITLE_RULE,
            GlobalSettings.GetEventWebPageURL(userInfo.crypted_user_id, m_Data.id));
        MapUIManager.Instance.Open<WebViewWindow>(para);
    }
}

public class ToSmallEventWindowPara : WindowParameter
{
    public Sprite Banner;
}
