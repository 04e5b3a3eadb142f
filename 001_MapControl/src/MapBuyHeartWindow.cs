/*
 * Shows a popup where the player can refill hearts with coins, see a countdown to the next
 * single-heart recovery, and open friend windows to ask for or send hearts. OnOpenBeforeAni reads
 * the coin price, builds the UI through SetupUI and subscribes OnDataUpdateUI, so every user_info
 * update rebuilds the UI until OnCloseAniEnd unsubscribes. SetupUI sets isUpdate, and Update
 * checks it each frame to decide whether to redraw the countdown. The ask and send buttons store a
 * callback in m_NewOnCloseAniEnd and close the window. OnCloseAniEnd runs that callback after the
 * close animation, so the next window opens only once this one is gone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MapBuyHeartWindow : WindowBase
{
    #region Type
    [SerializeField] Text txtRecoveryTime;
    [SerializeField] Text txtCost;
    [SerializeField] Button btnBuyHeart;
    [SerializeField] GameObject objCover;
    #endregion

    #region Constants
    const string TITLE_IN_COMMON = "購入完了";
    const string TEXT_IN_COMMON = "ハートを\n全回復しました";
    const string TEXT_RECOVERY_TIME = "あと{0:D2}:{1:D2}で1つ回復";
    const string TEXT_MAX_HEART = "ハートは十分にあります";
    const string TITLE_IN_COMMON_Fail = "コインが足りない！";
    const string TEXT_IN_COMMON_FAIL = "コインが不足しています\nコインを購入しますか";
    #endregion Constants

    #region Private Members
    /// <summary>
    /// Price taken from config on each open; OnClick_BuyHeart compares it against the player's
    /// coins.
    /// </summary>
    int costForBuyHeart;
    //回復までの時間
    DateTime nextRecoverTime;
    /// <summary>
    /// Action deferred to the end of the close animation; it stays null for a plain close, so
    /// OnCloseAniEnd then only unsubscribes and calls the base.
    /// </summary>
    protected NoParameterDel m_NewOnCloseAniEnd;
    /// <summary>
    /// True only while hearts are below the maximum, so the per-frame countdown stops once hearts
    /// are full.
    /// </summary>
    bool isUpdate;

    /// <summary>
    /// Fixed item data used only as the picture in the purchase-complete window.
    /// </summary>
    ObjData heart = new ObjData()
    {
        obj_kind = 100,
        obj_id = 1,
        obj_value = 1,
    };
    #endregion Private Members

    #region Public Members
    #endregion Public Members

    #region WindowBase implementation
    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);

        //ハートの値段を表示
        costForBuyHeart = DataManager.Instance.Config.HEART_RECOVERY_DISPLAY_COIN;

        txtCost.text = costForBuyHeart.ToString();

        SetupUI();
        // Removing before adding keeps exactly one subscription if the same instance opens again
        // without closing in between.
        EventManager.Instance.RemoveListener<DataUpdateEventArgs>(OnDataUpdateUI);
        EventManager.Instance.AddListener<DataUpdateEventArgs>(OnDataUpdateUI);
    }


    private void SetupUI()
    {
        // The buy button is interactable only at zero hearts, and the cover is shown for any other
        // count, so the two always take opposite states.
        var userInfo = DataManager.Instance.GetData<UserInfo>();
        //購入完了時
        btnBuyHeart.interactable = (userInfo.heart == 0);
        objCover.SetActive(userInfo.heart != 0);
        //ハートが満タンでないとき
        if (userInfo.heart < DataManager.Instance.MaxNumberHeart)
        {
            // The next recovery is the last recovery time, parsed with MapTimeManager.TIME_FORMAT,
            // plus IntervalRecoverHeart seconds: a last recovery at 12:00:00 with an interval of
            // 1800 gives 12:30:00. ParseExact throws if the stored string does not match the
            // format.
            nextRecoverTime = DateTime.ParseExact(userInfo.last_heart_recover_date, MapTimeManager.TIME_FORMAT, null)
                .AddSeconds(DataManager.Instance.IntervalRecoverHeart);

            UpdateRecoverTime();

            isUpdate = true;
        }
        else
        {
            //ハートが満タン時
            txtRecoveryTime.text = TEXT_MAX_HEART;

            // With full hearts the text stays on the full-heart message and Update no longer
            // touches it.
            isUpdate = false;
        }
    }

    private void UpdateRecoverTime()
    {
        // Only the Minutes and Seconds parts of the span are shown, so a remainder of 1 h 05 m 30
        // s displays as 05:30. Once the target passes, the text holds at 00:00 until a user_info
        // update makes SetupUI compute a new target.
        var now = DataManager.Instance.GetData<ServerTime>().CulculatedNow;

        if (nextRecoverTime > now)
        {
            TimeSpan remainTime = nextRecoverTime - now;
            txtRecoveryTime.text = string.Format(TEXT_RECOVERY_TIME, remainTime.Minutes, remainTime.Seconds);
        }
        else
        {
            txtRecoveryTime.text = string.Format(TEXT_RECOVERY_TIME, 0, 0);
        }
    }

    /// <summary>
    /// Unity calls this every frame; the countdown text is rewritten only while isUpdate is set.
    /// </summary>
    private void Update()
    {
        if (isUpdate)
        {
            UpdateRecoverTime();
        }
    }

    #region Click Event

    public void OnClick_Close()
    {
        CloseWindow();
    }

    public void OnClick_BuyHeart()
    {
        // If coins are short, a text window opens whose OK callback opens the KIND_CREDIT purchase
        // window, and nothing is bought. In local-data mode the method does nothing past the coin
        // check.
        var userInfo = DataManager.Instance.GetData<UserInfo>();

        //コインが足りない場合
        if (costForBuyHeart > userInfo.coin)
        {
            ToTextWindowPara para = new ToTextWindowPara(TITLE_IN_COMMON_Fail,
                                                         TEXT_IN_COMMON_FAIL,
                                                         TextWindowType.ButtonOK, () =>
                                                         {
                                                             MapUIManager.Instance.OpenPurchaseWindow(ObjKind.KIND_CREDIT);
                                                         });
            MapUIManager.Instance.Open<TextWindow>(para);
            return;
        }

        if (!DataManager.Instance.IsUseLocalData)
        {
            //ハートの全回復
            var cn = new Connections();
            cn.RequestPaymentHeartAll((result, isError) =>
            {
                // The completion window needs both a non-error response and a true result; any
                // other outcome closes nothing and shows nothing.
                if(!isError && result)
                {
                    ToTextAndPictWindowPara para = new ToTextAndPictWindowPara(TITLE_IN_COMMON,
                                                                               TEXT_IN_COMMON,
                                                                               heart, TextWindowType.ButtonOK, null);

                    MapUIManager.Instance.Open<TextAndPictWindow>(para);
                }
            });
        }
    }

    public void OnClick_AskHeart()
    {
        // The friend window opens only after this window's close animation ends. The friend list
        // is fetched first, so the ASK window opens inside that callback. In local-data mode the
        // callback does nothing, but the window still closes.
        m_NewOnCloseAniEnd = () =>
        {
            if (!DataManager.Instance.IsUseLocalData)
            {
                var cn = new Connections();
                cn.GetFriendList(() =>
                {
                    ToHeartRelatedWindowPara param = new ToHeartRelatedWindowPara(TypeActionForHeart.ASK);
                    MapUIManager.Instance.Open<FriendHeartRelatedWindow>(param);
                });
            }
            //ハート催促・送信ウィンドウを開く
       };

        CloseWindow();
    }

    public void OnClick_SendHeart()
    {
        // Same flow as OnClick_AskHeart, except the friend window is opened with
        // TypeActionForHeart.SEND.
        m_NewOnCloseAniEnd = () =>
        {
            if (!DataManager.Instance.IsUseLocalData)
            {
                var cn = new Connections();
                cn.GetFriendList(() =>
                {
                    ToHeartRelatedWindowPara param = new ToHeartRelatedWindowPara(TypeActionForHeart.SEND);
                    MapUIManager.Instance.Open<FriendHeartRelatedWindow>(param);
                });
            }

            //ハート催促・送信ウィンドウを開く
        };

        CloseWindow();
    }

    public override void OnCloseAniEnd()
    {
        // クローズした時点で存在しないと判断できるためListenerを削除
        EventManager.Instance.RemoveListener<DataUpdateEventArgs>(OnDataUpdateUI);
        // The listener is removed first, then the pending callback runs, and the base close logic
        // runs last.
        if (m_NewOnCloseAniEnd != null)
        {
            m_NewOnCloseAniEnd();
        }
        base.OnCloseAniEnd();
    }

    /// <summary>
    /// ユーザー情報更新によりUI再作成
    /// </summary>
    /// <param name="e">E.</param>
    void OnDataUpdateUI(DataUpdateEventArgs e)
    {
        // Updates from any other API are ignored, so only user_info changes rebuild the UI.
        if (e.Api == ApiDefine.user_info)
        {
            SetupUI();
        }
    }
    #endregion
    #endregion WindowBase implementation
}
