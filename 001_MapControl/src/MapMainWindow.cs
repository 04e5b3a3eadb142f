/*
 * Drives the map screen's main overlay. On open it picks the current event, fills the header
 * (hearts, coins, stars and the heart-recovery countdown), sets the present badge, bottle-mail,
 * sale, event and task icons, and subscribes to data updates so each later refresh redraws only
 * the part it affects. Update runs the countdown every frame while hearts are below max, and asks
 * the server for fresh user info when it reaches zero, with isBusy and apiIntervals throttling
 * repeats. Button handlers open other windows through MapUIManager, but most do nothing unless
 * StateMain is CanOpenWindow. It starts as CantOpenWindow and is changed only through the
 * StateMain setter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapMainWindow : WindowBase {
    /// <summary>
    /// Gate for the buttons: every OnClick_ handler except OnClick_TestUI returns at once unless
    /// the state is CanOpenWindow. OnClickBackButton and ShowCatTouchTips do not check it.
    /// </summary>
    public enum State {
        CantOpenWindow,
        CanOpenWindow
    }

    /// <summary>
    /// Heart countdown as minutes:seconds, each padded to two digits, so 125 seconds shows "02:05";
    /// minutes are not capped, so 3700 seconds shows "61:40".
    /// </summary>
    private const string TEXT_TIME = "{0:D2}:{1:D2}";
    /// <summary>
    /// Shown instead of the countdown once hearts reach MaxNumberHeart.
    /// </summary>
    private const string TEXT_HEART_MAX = "MAX";
    public const string TITLE_NO_STAGE = "おめでとう";
    public const string TEXT_NO_STAGE = "公開中の全ステージを\nクリアしました\n新ステージの配信を\nお待ちください！";
    private const string TITLE_NEWS = "お知らせ一覧";
    /// <summary>
    /// Animator bool parameter names, set on the task button and the bottle-mail icon.
    /// </summary>
    private const string NAME_TASK_ANI_FLAG = "IsCatStory";
    private const string NAME_ANI_MAIL = "IsNewMail";
    private const string TITLE_BACK_TITLE = "タイトルに戻る";
    private const string TEXT_BACK_TITLE = "タイトルに戻りますか？";

    [SerializeField]
    private Text numHeart;

    [SerializeField]
    private Text txtTimeHeart;

    [SerializeField]
    private Text numCoin;

    [SerializeField]
    private Text numStar;

    [SerializeField]
    private GameObject PresentNumber;

    [SerializeField]
    private GameObject btnBottleMail;

    [SerializeField]
    private GameObject btnEvent;

    [SerializeField]
    private Text txtStageID;

    [SerializeField]
    private GameObject testUI;

    [SerializeField]
    private GameObject testUIBtn;

    [SerializeField]
    private Animator aniButtonTask;

    [SerializeField]
    private CatTouchTips catTouchTips;

    [SerializeField]
    private GameObject btnPlayGame;

    [SerializeField]
    private GameObject btnSale;

    /// <summary>
    /// Event chosen by GetCurrentEvent; it is not cleared when the list is empty, so a previous
    /// pick survives a reopen, and while null the event button stays hidden.
    /// </summary>
    protected EventInfoListData m_EventData;
    /// <summary>
    /// True while the GetUserInfo request from UpdateTimeHeart is in flight; Update skips the
    /// countdown meanwhile.
    /// </summary>
    private bool isBusy;
    /// <summary>
    /// When the next heart is due; SetupHeader sets it from last_heart_recover_date plus
    /// IntervalRecoverHeart, and GetTimeRecover counts down to it.
    /// </summary>
    private DateTime next_recover_date = DateTime.Now;
    /// <summary>
    /// Found lazily on the first child of the bottle-mail button and then cached.
    /// </summary>
    private Animator aniBottleMail;
    /// <summary>
    /// Seconds left until the next heart, written by GetTimeRecover and read by UpdateTimeHeart to
    /// decide when to ask the server.
    /// </summary>
    private float heartRecoverTime;
    /// <summary>
    /// Cooldown in seconds before another user-info request may be sent; set to maxApiIntervals
    /// (0.6) on each request and reduced by frame time.
    /// </summary>
    private float apiIntervals;
    private readonly float maxApiIntervals = 0.6f;

    [SerializeField]
    private GridLayoutGroup graidLayoutGroupIcons = null;

    private State state = State.CantOpenWindow;

    public State StateMain {
        get { return state; }
        set { state = value; }
    }

    /// <summary>
    /// GetCurrentEvent must run before SetupUI, which reads m_EventData; RemoveListener before
    /// AddListener keeps a reopened window from registering OnDataUpdate twice.
    /// </summary>
    protected override void OnOpenBeforeAni(WindowParameter par) {
        base.OnOpenBeforeAni(par);
        // Event button and present badge start hidden; SetupUI shows them again only when their
        // conditions hold.
        btnEvent.SetActive(false);
        PresentNumber.SetActive(false);
        btnPlayGame.SetActive(true);

        GetCurrentEvent();

        // isInit true so the first fill of the header never plays the coin sound.
        SetupHeader(true);

        SetupUI();

        EventManager.Instance.RemoveListener<DataUpdateEventArgs>(OnDataUpdate);
        EventManager.Instance.AddListener<DataUpdateEventArgs>(OnDataUpdate);

        isBusy = false;

        testUIBtn.SetActive(InspectorField.Values.IsInTestMode);

        InspectorField.Values.OnTestModeChange += (isin) => {
            // Unity's == treats a destroyed object as null, so once this button is gone the
            // handler does nothing; any test-mode change also hides the open test panel.
            if (testUIBtn != null) {
                testUIBtn.SetActive(isin);
                testUI.SetActive(false);
            }
        };

        catTouchTips.Init();
    }

    private void SetupUI() {
        SetupPuzzleIcon();
        UpdatePresentValue();
        SetBottleMailAni();
        SetupSchedulerUI();

        if (m_EventData != null) {
            // Shown for both Open and OnlyInfo; OnClick_Event then acts only on Open.
            btnEvent.SetActive((CheckCurrentEvent(m_EventData) != CurrentEventState.Close));
        }

        // Task button animates when any cat task can progress.
        aniButtonTask.SetBool(NAME_TASK_ANI_FLAG, IsCatStory());
    }

    /// <summary>
    /// 瓶メールのアニメーション処理をする
    /// </summary>
    private void SetBottleMailAni() {
        // CantGet hides the button. In both branches the grid is disabled and re-enabled so its
        // layout is rebuilt for the changed set of visible icons.
        if (DataManager.Instance.StatusBottleMail == BottleMailStatus.CantGet) {
            this.btnBottleMail.SetActive(false);
            graidLayoutGroupIcons.enabled = false;
            graidLayoutGroupIcons.enabled = true;
            return;
        }

        this.btnBottleMail.SetActive(true);
        graidLayoutGroupIcons.enabled = false;
        graidLayoutGroupIcons.enabled = true;
        if (this.aniBottleMail == null) {
            this.aniBottleMail = this.btnBottleMail.transform.GetChild(0).GetComponent<Animator>();
        }

        if (this.aniBottleMail == null) {
            Debug.LogError("Miss Getting Animator!");
            return;
        }

        // Unread turns the new-mail animation on and read turns it off; any other status logs an
        // error and leaves the animator as it was.
        switch (DataManager.Instance.StatusBottleMail) {
            case BottleMailStatus.Unread:
                aniBottleMail.SetBool(NAME_ANI_MAIL, true);
                break;
            case BottleMailStatus.read:
                aniBottleMail.SetBool(NAME_ANI_MAIL, false);
                break;
            default:
                Debug.LogError("Cant't Get Mail!");
                return;
        }
    }

    private void SetupSchedulerUI() {
        // With local data there is no server schedule, so the sale button keeps its current state.
        if (DataManager.Instance.IsUseLocalData) {
            return;
        }

        DateTime now = DataManager.Instance.GetData<ServerTime>().CulculatedNow;
        SchedulerData schedule = DataManager.Instance.GetData<SchedulerData>();

        // The empty-string check comes first, so CoinSaleEnd is not read when no sale end is set;
        // the sale stays visible up to and including its end time.
        this.btnSale.SetActive((schedule.coin_sale_end != string.Empty && now <= schedule.CoinSaleEnd));
    }

    /// <summary>
    /// プレゼントの数を更新する。
    /// </summary>
    private void UpdatePresentValue() {
        // Badge shows the count only when PresentCount exists and count is above zero; missing
        // data or zero hides it. The number goes into a child named "Text".
        if (DataManager.Instance.IsDataExist<PresentCount>()) {
            var data = DataManager.Instance.GetData<PresentCount>();
            if (data.count > 0) {
                PresentNumber.SetActive(true);
                PresentNumber.transform.Find("Text").gameObject.GetComponent<Text>().text = (data.count).ToString();
                return;
            }
        }

        PresentNumber.SetActive(false);
    }

    /// <summary>
    /// 現在のハートの数、コインの数などを更新する。
    /// </summary>
    private void SetupHeader(bool isInit = false) {
        // Previous coins are read back from the displayed text, which carries group separators
        // ("1,234" parses as 1234), so a rise can be compared before the text is overwritten.
        var info = DataManager.Instance.GetData<UserInfo>();
        int prevCoin = int.Parse(numCoin.text, System.Globalization.NumberStyles.AllowThousands);

        numHeart.text = info.heart.ToString();
        numCoin.text = info.coin.ToString("#,0");
        numStar.text = info.star.ToString("#,0");
        // At max the countdown is zeroed and next_recover_date is left alone; below max, a last
        // recovery at 10:00:00 with a 1800-second interval gives 10:30:00.
        if (info.heart >= DataManager.Instance.MaxNumberHeart) {
            heartRecoverTime = 0f;
        } else {
            DateTime lastRecoverDate = DateTime.ParseExact(info.last_heart_recover_date, MapTimeManager.TIME_FORMAT, null);
            next_recover_date = lastRecoverDate.AddSeconds(DataManager.Instance.IntervalRecoverHeart);
        }

        // Must follow the numHeart update, because GetTimeRecover reads the heart count from that
        // text.
        txtTimeHeart.text = GetTimeRecover();

        if (!isInit) {
            if (info.coin > prevCoin) {
                SoundManager.Instance.PlaySE(SE.GetCoin, true);
            }
        }
    }

    /// <summary>
    /// パズルアイコンの更新を行う。
    /// </summary>
    private void SetupPuzzleIcon() {
        // Shows MainStageData's id if present, else the highest stage_id among Main-category
        // stages (ids 3, 7, 5 give 7, none gives 0); local data always shows 1.
        if (!DataManager.Instance.IsUseLocalData) {
            if (DataManager.Instance.MainStageData != null) {
                txtStageID.text = DataManager.Instance.MainStageData.stage_id.ToString();
            } else {
                List<MasterStage> stages = DataManager.Instance.GetDataList<MasterStage>();
                int id = 0;
                for (int idx = 0; idx < stages.Count; idx++) {
                    if (stages[idx].category != (int)StageKind.Main) {
                        continue;
                    }
                    if (id < stages[idx].stage_id) {
                        id = stages[idx].stage_id;
                    }
                }
                txtStageID.text = id.ToString();
            }
        } else {
            txtStageID.text = 1.ToString();
        }
    }

    /// <summary>
    /// 現在のイベントを取得する
    /// </summary>
    private void GetCurrentEvent() {
        List<EventInfoListData> lstData = DataManager.Instance.CurrentEventDatas;
        if ((lstData != null) && (lstData.Count > 0)) {
            // On debug and beta servers the debug setting from LocalDataLoader chooses the first
            // event whose type divided by 10 (integer division, so 21 gives 2) equals that enum
            // value; if none matches, m_EventData keeps its old value. Any other setting, and
            // every other server, takes the first event.
            if (DataManager.Instance.ServerType == ServerType.DebugServer ||
                DataManager.Instance.ServerType == ServerType.Beta) {

                int eventType = 0;
                switch (DataManager.Instance.GetComponent<LocalDataLoader>().EventTypeDebug) {
                    case EventType.BigEvent:
                        eventType = (int)EventType.BigEvent;
                        break;
                    case EventType.SmallEvent:
                        eventType = (int)EventType.SmallEvent;
                        break;
                    default:
                        m_EventData = lstData[0];
                        break;
                }

                if (eventType != 0) {
                    for (int idx = 0; idx < lstData.Count; idx++) {
                        if (lstData[idx].type / 10 == eventType) {
                            m_EventData = lstData[idx];
                            break;
                        }
                    }
                }
            } else {
                m_EventData = lstData[0];
            }
        }
    }

    /// <summary>
    /// ハートの回復時間を取得する。
    /// </summary>
    /// <returns></returns>
    private string GetTimeRecover() {
        DateTime now = DataManager.Instance.GetData<ServerTime>().CulculatedNow;
        // Heart count comes from the displayed text, not from UserInfo.
        if (System.Convert.ToInt32(numHeart.text) >= DataManager.Instance.MaxNumberHeart) {
            return TEXT_HEART_MAX;
        }
        // 計算した値マイナスすると表示されてしまうため
        if (next_recover_date > now) {
            heartRecoverTime = (float)(next_recover_date - now).TotalSeconds;
        } else {
            heartRecoverTime = 0;
        }
        // Seconds are truncated: 89.7 seconds becomes 1 minute and 29 seconds, "01:29".
        int minutes = (int)(heartRecoverTime / 60);
        int seconds = (int)(heartRecoverTime % 60);
        return string.Format(TEXT_TIME, minutes, seconds);
    }

    private void Update() {

        // Runs only with server data, no request in flight and hearts below max; the heart text is
        // parsed every frame.
        if (!DataManager.Instance.IsUseLocalData && !isBusy && System.Convert.ToInt32(numHeart.text) < DataManager.Instance.MaxNumberHeart) {
            UpdateTimeHeart();
        }
    }

    private void UpdateTimeHeart() {
        // The text refreshes every frame, even during the cooldown.
        txtTimeHeart.text = GetTimeRecover();

        if (apiIntervals > 0.0f) {
            apiIntervals -= Time.deltaTime;
            return;
        }

        // Once the cooldown is over and the countdown has run out, it shows 00:00 and requests
        // user info. If the request fails, isBusy is still cleared, so another request follows
        // about 0.6 seconds later while the countdown stays at zero.
        if (heartRecoverTime <= 0) {
            txtTimeHeart.text = string.Format(TEXT_TIME, 0, 0);
            Connections cn = new Connections();

            isBusy = true;
            apiIntervals = maxApiIntervals;
            cn.GetUserInfo((info, isError) => {
                if (!isError) {
                    DataManager.Instance.UpdateData(ApiDefine.user_info, info);
                }
                isBusy = false;
            }, false);
        }
    }

    public void OnClick_AddHeart() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        MapUIManager.Instance.Open<MapBuyHeartWindow>();
    }

    public void OnClick_AddCoin() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        MapUIManager.Instance.OpenPurchaseWindow(ObjKind.KIND_CREDIT);
    }

    public void OnClick_Event() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        // Only an event in its Open state reacts; Big and Small events open their own event
        // windows and other types do nothing.
        if (CheckCurrentEvent(m_EventData ) != CurrentEventState.Open) {
            return;
        }

        EventInfoListData info = m_EventData;
        switch (info.evntType) {
            case EventType.BigEvent:
                ToBigEventWindowPara btbwp = new ToBigEventWindowPara(EventState.NowEvent, false);
                MapUIManager.Instance.OpenEventWindow(info, btbwp);
                break;

            case EventType.SmallEvent:
                MapUIManager.Instance.OpenEventWindow(info, new ToSmallEventWindowPara());
                break;

            default:
                break;
        }
    }

    public void OnClick_Present() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        MapUIManager.Instance.Open<MapPresentWindow>();
    }

    public void OnClick_News() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        UserInfo info = DataManager.Instance.GetData<UserInfo>();
        // News page URL is built from the user's crypted_user_id.
        ToWebViewWindowPara para = new ToWebViewWindowPara(TITLE_NEWS, GlobalSettings.GetWebPageURL(WebViewKind.News, info.crypted_user_id));

        MapUIManager.Instance.Open<WebViewWindow>(para);
    }

    public void OnClick_Sale() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        MapUIManager.Instance.OpenPurchaseWindow(ObjKind.KIND_CREDIT);
    }

    public void OnClick_Task() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        MapUIManager.Instance.Open<MapTaskWindow>(new ToTaskWindowPara(false));
        // Opening the task window also closes any puzzle tutorial window.
        MapUIManager.Instance.Close<PuzzleTutorialWindow>();
    }

    public void OnClick_Collection() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        MapUIManager.Instance.Open<CollectionWindow>();
    }

    public void OnClick_CatInfo() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        MapUIManager.Instance.Open<MapCatInfoWindow>();
    }

    public void OnClick_Menu() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        MapUIManager.Instance.Open<MapMenuWindow>();
    }

    public void OnClick_Puzzle() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        // The pointer at this button goes before the stage window opens, which may open an item's tutorial.
        MapUIManager.Instance.Close<PuzzleTutorialWindow>();
        // Without MainStageData the congratulations text window opens instead of a stage.
        if (DataManager.Instance.MainStageData != null) {
            ToStageWindowPara toStageParam = new ToStageWindowPara(DataManager.Instance.MainStageData, ToStageWindowPara.From.Map);
            MapUIManager.Instance.Open<MapStageWindiow>(toStageParam);
        } else {
            ToTextWindowPara toTextParam = new ToTextWindowPara(TITLE_NO_STAGE, TEXT_NO_STAGE, TextWindowType.ButtonOK);
            MapUIManager.Instance.Open<TextWindow>(toTextParam);
        }
    }

    public void OnClick_BottleMail() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        // CantGet ignores the tap. While IsTutorial(9) holds, the tutorial opens first and its
        // callback calls this handler again, so every check reruns.
        if (DataManager.Instance.StatusBottleMail == BottleMailStatus.CantGet) {
            return;
        }

        if (DataManager.Instance.IsTutorial(9)) {
            MapUIManager.Instance.OpenTutorial(KindTutorial.BottleMail, delegate () {
                this.OnClick_BottleMail();
            }, true);
            return;
        }

        // With local data nothing opens; otherwise messages are fetched and stored before the mail
        // window opens, and an error opens nothing.
        if (!DataManager.Instance.IsUseLocalData) {
            Connections cons = new Connections();
            cons.GetMessageReceive((result, isError) => {
                if (isError) {
                    return;
                }
                DataManager.Instance.SetData(result);
                MapUIManager.Instance.Open<MapBottleMailWindow>();
            });
        }
    }

    public void OnClick_TestUI() {
        testUI.SetActive(!testUI.activeSelf);
    }

    /// <summary>
    /// Routes each API refresh to the part of the header or icons it affects; unrelated APIs return
    /// early and skip the sale-button refresh.
    /// </summary>
    private void OnDataUpdate(DataUpdateEventArgs e) {
        if (e.Api == ApiDefine.user_info) {
            SetupHeader();
        } else if (e.Api == ApiDefine.present_count) {
            UpdatePresentValue();
        } else if (e.Api == ApiDefine.task_list) {
            aniButtonTask.SetBool(NAME_TASK_ANI_FLAG, IsCatStory());
        } else if (e.Api == ApiDefine.message_check_status || e.Api == ApiDefine.user_tutorial_status) {
            SetBottleMailAni();

        } else {
            return;
        }

        SetupSchedulerUI();
    }

    /// <summary>
    /// 現在開催中か？(進行中の期限より)
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private CurrentEventState CheckCurrentEvent(EventInfoListData data) {
        // play_status Open or FirstNotification gives Open regardless of dates. Otherwise the
        // inclusive play period wins over the info period, so with play from the 1st to the 7th
        // and info to the 10th, the 8th gives OnlyInfo. All four dates are parsed first, so each
        // must match TIME_FORMAT, or ParseExact throws FormatException.
        CurrentEventState stat = CurrentEventState.Close;

        DateTime now = DataManager.Instance.GetData<ServerTime>().CulculatedNow;
        DateTime dtInfoS = DateTime.ParseExact(data.info_start, MapTimeManager.TIME_FORMAT, null);
        DateTime dtInfoE = DateTime.ParseExact(data.info_end, MapTimeManager.TIME_FORMAT, null);
        DateTime dtFromS = DateTime.ParseExact(data.from_date, MapTimeManager.TIME_FORMAT, null);
        DateTime dtFromE = DateTime.ParseExact(data.to_date, MapTimeManager.TIME_FORMAT, null);

        if (data.play_status == (int)CurrentEventState.Open ||
            data.play_status == (int)CurrentEventState.FirstNotification) {
                stat = CurrentEventState.Open;
        } else {
            if (now >= dtFromS && now <= dtFromE) {
                stat = CurrentEventState.Open;
            } else if (now >= dtInfoS && now <= dtInfoE) {
                stat = CurrentEventState.OnlyInfo;
            } else {
                stat = CurrentEventState.Close;
            }
        }

        return stat;
    }

    /// <summary>
    /// タスクで猫が進行中か
    /// </summary>
    /// <returns></returns>
    private bool IsCatStory() {
        // 猫関連のタスクが進行中である
        List<TaskListData> tasks = DataManager.Instance.GetDataList<TaskListData>();
        // Returns on the first cat task that can progress.
        for (int idx = 0; idx < tasks.Count; idx++) {
            if ((tasks[idx].Category == TaskType.CatTask) && (tasks[idx].can_progress == true)) {
                return true;
            }
        }

        return false;
    }

    public void ShowCatTouchTips(Character cat) {
        catTouchTips.Show(cat);
    }

    public override void OnClickBackButton() {
        // Yes fades out and loads the title scene; base.OnClickBackButton runs right after the
        // dialog opens, not after the answer.
        ToTextWindowPara t = new ToTextWindowPara(TITLE_BACK_TITLE, TEXT_BACK_TITLE, TextWindowType.ButtonYesAndNo,
            () => {
                MapUIManager.Instance.FadeIn(() => {
                    SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Title);
                });
            }
        );
        MapUIManager.Instance.Open<TextWindow>(t);
        base.OnClickBackButton();
    }

    public void OnClick_PlayGame() {
        if (this.state != State.CanOpenWindow) {
            return;
        }

        MapUIManager.Instance.Open<PlayGameWindow>();
    }
}
