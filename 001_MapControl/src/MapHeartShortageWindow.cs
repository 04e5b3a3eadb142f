/*
 * Shown when the player has no hearts left; it offers to ask friends for hearts, send hearts, or
 * spend coins to refill them. SetupUI picks a map or puzzle layout from the current scene. In the
 * map layout, Update refreshes a countdown to the next heart every frame. While open, the window
 * listens for DataUpdateEventArgs and rebuilds its UI when user_info changes, and OnCloseAniEnd
 * removes that listener. Each button that leads elsewhere stores its follow-up in
 * m_NewOnCloseAniEnd and closes, so the next window opens only after the close animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MapHeartShortageWindow : WindowBase
{
    [SerializeField] private Text txtRecoverHeart;
    [SerializeField] private Text txtCost;
    [SerializeField] private Text txtContent;
    [SerializeField] private GameObject btnAskHeart, btnSendHeart, btnBuyHeart;

    /// <summary>
    /// Buy button y positions: index 0 for the map layout, index 1 for the puzzle layout, where the
    /// ask and send buttons are hidden.
    /// </summary>
    private float[] posBtnBuyHeart = {-412f, -315f};
    private const string TEXT_RECOVER_HEART = "次のハートまで：{0:D2}:{1:D2}";
    private const string TITLE_IN_COMMON = "購入完了";
    private const string TEXT_IN_COMMON = "ハートが全回復しました";
    private const string TITLE_IN_COMMON_Fail = "コインが足りない！";
    private const string TEXT_IN_COMMON_FAIL = "コインが不足しています\nコインを購入しますか";
    private const string TEXT_IN_MAP = "フレンドにハートを依頼するか、\nコインでハートを回復してプレイを\n続けましょう！";
    private const string TEXT_IN_PUZZLE = "コインでハートを回復して\nプレイを続けましょう！";

    // For SetData
    private int costBuyHeart;
    /// <summary>
    /// Time the next heart is due; UpdateRecoverTime reads it.
    /// </summary>
    private DateTime nextRecoverTime;
    /// <summary>
    /// Turns on the per-frame countdown in Update; only the map layout sets it true.
    /// </summary>
    private bool isUpdate = false;
    protected NoParameterDel m_NewOnCloseAniEnd;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        costBuyHeart = DataManager.Instance.Config.HEART_RECOVERY_DISPLAY_COIN;
        SetupUI();
        // Removing before adding keeps a single registration even if the window is opened again
        // without OnCloseAniEnd having run.
        EventManager.Instance.RemoveListener<DataUpdateEventArgs>(OnDataUpdateUI);
        EventManager.Instance.AddListener<DataUpdateEventArgs>(OnDataUpdateUI);
    }

    private void SetupUI()
    {
        var userData = DataManager.Instance.GetData<UserInfo>();
        // The layout changes only while hearts are zero; with any hearts left the UI keeps its
        // current state.
        if (userData.heart == 0)
        {
            txtCost.text = DataManager.Instance.Config.HEART_RECOVERY_DISPLAY_COIN.ToString();
            if (SceneSwitch.Instance.NowScene != SceneSwitch.SceneID.Puzzle)
            {
                // The next heart is due at the last recovery time plus IntervalRecoverHeart
                // seconds; for example, a last recovery at 12:00:00 with a 1800 s interval gives
                // 12:30:00.
                nextRecoverTime =
                    DateTime.ParseExact(userData.last_heart_recover_date, MapTimeManager.TIME_FORMAT, null);
                nextRecoverTime = nextRecoverTime.AddSeconds(DataManager.Instance.IntervalRecoverHeart);
                UpdateRecoverTime();
                isUpdate = true;
                
                var posTemp = btnBuyHeart.transform.localPosition;
                btnBuyHeart.transform.localPosition = new Vector3(posTemp.x, posBtnBuyHeart[0], posTemp.z);
                txtContent.text = TEXT_IN_MAP;
            }
            else
            {
                txtRecoverHeart.gameObject.SetActive(false);
                btnAskHeart.SetActive(false);
                btnSendHeart.SetActive(false);
                
                var posTemp = btnBuyHeart.transform.localPosition;
                btnBuyHeart.transform.localPosition = new Vector3(posTemp.x, posBtnBuyHeart[1], posTemp.z);
                txtContent.text = TEXT_IN_PUZZLE;
                
                isUpdate = false;
            }
        }
    }

    private void UpdateRecoverTime()
    {
        // The countdown compares against ServerTime's CulculatedNow, not the device clock.
        var currentTime = DataManager.Instance.GetData<ServerTime>().CulculatedNow;
        if (nextRecoverTime > currentTime)
        {
            var timeSpan = nextRecoverTime - currentTime;
            // Only the Minutes and Seconds parts are shown, so 90 s left reads 01:30, and 1 h 5
            // min left reads 05:00 because the hour is dropped.
            txtRecoverHeart.text = string.Format(TEXT_RECOVER_HEART, timeSpan.Minutes, timeSpan.Seconds);
        }
        else
        {
            // Once the due time has passed, the countdown shows 00:00 instead of a negative time.
            txtRecoverHeart.text = string.Format(TEXT_RECOVER_HEART, 0, 0);
        }
    }

    void Update()
    {
        if (isUpdate)
        {
            UpdateRecoverTime();
        }
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }

    public void OnClick_SendHeart()
    {
        // The friend list is fetched only after the close animation, and the SEND view of
        // FriendHeartRelatedWindow opens when it arrives; with local data nothing follows the
        // close.
        m_NewOnCloseAniEnd = () =>
        {
            if (!DataManager.Instance.IsUseLocalData)
            {
                var connection = new Connections();
                connection.GetFriendList(() =>
                {
                    var para = new ToHeartRelatedWindowPara(TypeActionForHeart.SEND);
                    BaseUIManager.Instance.Open<FriendHeartRelatedWindow>(para);
                });
            }
            
        };
        CloseWindow();
    }

    public void OnClick_AskHeart()
    {
        // Same flow as sending, but it opens the ASK view.
        m_NewOnCloseAniEnd = () =>
        {
            if (!DataManager.Instance.IsUseLocalData)
            {
                var connection = new Connections();
                connection.GetFriendList(() =>
                {
                    var para = new ToHeartRelatedWindowPara(TypeActionForHeart.ASK);
                    BaseUIManager.Instance.Open<FriendHeartRelatedWindow>(para);
                });
            }
        };
        CloseWindow();
    }

    public void OnClick_BuyHeart()
    {
        var userData = DataManager.Instance.GetData<UserInfo>();
        // With too few coins, a yes/no prompt offers the credit purchase window, and this window
        // stays open.
        if (costBuyHeart > userData.coin)
        {
            var paraT = new ToTextWindowPara(TITLE_IN_COMMON_Fail, TEXT_IN_COMMON_FAIL, TextWindowType.ButtonYesNo,
                () =>
                {
                    BaseUIManager.Instance.OpenPurchaseWindow(ObjKind.KIND_CREDIT);
                });
            BaseUIManager.Instance.Open<TextWindow>(paraT);
            return;
        }

        if (!DataManager.Instance.IsUseLocalData)
        {
            var connection = new Connections();
            // On success the refill result window is queued for after the close; on failure the
            // window stays open.
            connection.RequestPaymentHeartAll((result, error) =>
            {
                if (!error && result)
                {
                    m_NewOnCloseAniEnd = () =>
                    {
                        var paraT = new ToTextWindowPara(TITLE_IN_COMMON, TEXT_IN_COMMON, TextWindowType.ButtonOK, null);
                        BaseUIManager.Instance.Open<TextWindow>(paraT);
                    };
                    CloseWindow();    
                }
            });
        }
    }

    public override void OnCloseAniEnd()
    {
        // The listener is removed here, the only place it is, before the queued follow-up runs.
        EventManager.Instance.RemoveListener<DataUpdateEventArgs>(OnDataUpdateUI);
        m_NewOnCloseAniEnd?.Invoke();
        base.OnCloseAniEnd();
    }
    private void OnDataUpdateUI(DataUpdateEventArgs e)
    {
        // Only user_info updates matter, since SetupUI reads hearts and the recovery time from
        // UserInfo.
        if (e.Api == ApiDefine.user_info)
        {
            SetupUI();
        }
    }
}
