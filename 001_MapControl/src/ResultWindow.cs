/*
 * Runs the puzzle result sequence, with all windows sharing one ToResultWindowPara. ResultBGWindow
 * opens first: it shows the header counters minus the rewards and reports tracking and
 * achievements. It then opens ResultRewardWindow for normal stages or ResultBondsWindow for time
 * puzzles. After its own open animation it counts the header up and keeps the heart recovery timer
 * running. ResultRewardWindow lays out the nonzero rewards and opens ResultBondsWindow when
 * closed. ResultBondsWindow animates bonds experience, then either opens ResultScoreWindow for
 * time puzzles or fades back to the map.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ResultBGWindow : WindowBase
{
    [SerializeField] private Text numHeart;
    [SerializeField] private Text txtTimeHeart;
    [SerializeField] private Text numCoin;
    [SerializeField] private Text numStar;
    protected DateTime m_RecoverHeartTime;

    private const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
    private const string TEXT_TIME = "{0:D2}:{1:D2}";
    private const string TEXT_HEART_MAX = "MAX";

    private ToResultWindowPara para;
    private bool isBusy;

    private bool isGetCoin;

    private UserInfo userData;
    /// <summary>
    /// Starting above the animation range keeps Update from counting up until UpdateByReward resets
    /// this to 0.
    /// </summary>
    private float lerpValue = 1;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        // In stage test mode the scene switches and the component is disabled, so Update never
        // runs and para and userData are never set.
        if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsInStageTestMode)
        {
            SingletonDontDestroyMonoBehaviour<SceneSwitch>.Instance.ChangeScene(SceneSwitch.SceneID.StageTest);
            enabled = false;
            return;
        }

        isBusy = true;
        // para must be set here, before SetupHeader, AdjustEventTrack and PlayGamesAchivement,
        // because all of them read it.
        para = p as ToResultWindowPara;
        Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_PuzzleClear, null, 0.1f);
        SetupHeader();
        PuzzleUIManager.Instance.ForbidAllPlayerUIInput(false);

        AdjustEventTrack();

        PlayGamesAchivement();

        if (para.StageData.ClearMission.IsTimePuzzle == false)
        {
            PuzzleUIManager.Instance.Open<ResultRewardWindow>(p);
        }
        else
        {
            PuzzleUIManager.Instance.Open<ResultBondsWindow>(p);
        }

        SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlayBGM(BGM.Puzzle_Result, false);
        
    }

    private void AdjustEventTrack()
    {
        var adjustEventList = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataList<MasterAdjustTrack>();
        if (adjustEventList == null)
        {
            return;
        }

        if (adjustEventList.Count <= 0)
        {
            return;
        }

        // Keeps MasterAdjustTrack rows whose puzzle equals the current puzzle category and whose
        // stage equals this stage's ID.
        var eventList = adjustEventList.Where(x =>
            (x.puzzle == (int) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.PCategory) &&
            (x.stage == para.StageData.StageID)
        );

        if (eventList == null)
        {
            return;
        }

        foreach (var item in eventList)
        {
            var adjustEvent = new com.adjust.sdk.AdjustEvent(item.event_id);
            com.adjust.sdk.Adjust.trackEvent(adjustEvent);
            // The break means only the first matching row's event is tracked, even when several
            // rows match.
            break;
        }
    }

    private void PlayGamesAchivement()
    {
        Debug.Log("GPG ResultBGWindow PlayGamesAchivement para.Score = " + para.Score);
        // The score achievements add up. A score of 750 sends ScoreClear(250) and ScoreClear(500),
        // a score of 1000 or more sends all three, and a score below 250 sends none.
        if (para.Score >= 250 && para.Score < 500)
        {
            Achivement.ScoreClear(250);
        }
        else if (para.Score >= 500 && para.Score < 1000)
        {
            Achivement.ScoreClear(250);
            Achivement.ScoreClear(500);
        }
        else if (para.Score >= 1000)
        {
            Achivement.ScoreClear(250);
            Achivement.ScoreClear(500);
            Achivement.ScoreClear(1000);
        }

        // The stage-clear achievement is sent only for MainPuzzle stages. The score achievements
        // above are sent for every category.
        if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.PCategory != PuzzleCategory.MainPuzzle)
        {
            return;
        }

        Debug.Log("GPG ResultBGWindow PlayGamesAchivement para.StageData.StageID = " + para.StageData.StageID);
        Achivement.StageClear(para.StageData.StageID);
    }

    private void SetupHeader()
    {
        if (para.RewardCoin > 0)
        {
            isGetCoin = true;
        }

        // numCoin still holds the value shown before this window, possibly with thousands
        // separators. A GetCoin sound plays if the value before the reward is higher. Example:
        // shown 1,200, coin 1500 and reward 100 gives 1400 > 1200.
        int beforeCoin = int.Parse(numCoin.text, NumberStyles.AllowThousands);
        userData = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo>();
        // The header starts at the values before the reward, so Update can count up from them to
        // the current userData totals.
        numHeart.text = (userData.heart - (para.RewardHeart)).ToString();
        numCoin.text = (userData.coin - (para.RewardCoin)).ToString();
        numStar.text = (userData.star - (para.RewardStar)).ToString();
        SetupHeartTime();
        if (int.Parse(numCoin.text, NumberStyles.AllowThousands) > beforeCoin)
        {
            SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlaySE(SE.GetCoin, true);
        }
    }

    private void SetupHeartTime()
    {
        // The next recovery time is last_heart_recover_date parsed in TIME_FORMAT plus
        // IntervalRecoverHeart seconds. ParseExact throws if the string does not match the format.
        m_RecoverHeartTime = DateTime.ParseExact(userData.last_heart_recover_date,
            TIME_FORMAT,
            null).AddSeconds(
            SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IntervalRecoverHeart);

        if (userData.heart < SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MaxNumberHeart)
        {
            txtTimeHeart.text = GetTimeRecover();
        }
        else
        {
            txtTimeHeart.text = TEXT_HEART_MAX;
        }
    }

    private string GetTimeRecover()
    {
        TimeSpan timeRecover = m_RecoverHeartTime - SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<ServerTime>().CulculatedNow;

        // Only the Minutes and Seconds parts are shown. A span of 1h05m30s displays as 05:30.
        return string.Format(TEXT_TIME, timeRecover.Minutes, timeRecover.Seconds);
    }

    void Update()
    {
        // Each frame interpolates all three counters from the value before the reward to the
        // current one and advances lerpValue by 0.2. The count-up lasts a handful of frames,
        // whatever the frame rate.
        if (lerpValue <= 1)
        {
            numHeart.text = ((int) Mathf.Lerp(userData.heart - (para.RewardHeart), userData.heart, lerpValue)).ToString();
            numCoin.text = ((int) Mathf.Lerp(userData.coin - (para.RewardCoin), userData.coin, lerpValue)).ToString();
            numStar.text = ((int) Mathf.Lerp(userData.star - (para.RewardStar), userData.star, lerpValue)).ToString();
            lerpValue = lerpValue + 0.2f;

            // Clearing isBusy when the count-up ends lets the heart timer start updating below.
            // SetupHeartTime then recomputes the timer text from the final userData.
            if (lerpValue > 1)
            {
                isBusy = false;
                SetupHeartTime();
            }
        }

        // The timer runs only while the displayed heart count is below the maximum and no count-up
        // or refresh is in progress.
        if (int.Parse(numHeart.text, NumberStyles.AllowThousands) < SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MaxNumberHeart && !isBusy)
        {
            UpdateTimeHeart();
        }
    }

    private void UpdateTimeHeart()
    {
        if (m_RecoverHeartTime > SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<ServerTime>().CulculatedNow) // nextTime
        {
            txtTimeHeart.text = GetTimeRecover();
        }
        else
        {
            txtTimeHeart.text = string.Format(TEXT_TIME, 0, 0);
            // isBusy allows only one user-info request at a time. The callback clears it whether
            // or not the request failed, so an expired timer can trigger a new request on a later
            // frame.
            if (isBusy)
            {
                return;
            }
            isBusy = true;
            // 受信待ち処理
            var conect = new Connections();
            conect.GetUserInfo((info, isError) =>
                {
                    if (isError == false)
                    {
                        SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, info);
                    }
                    isBusy = false;
                }, true
            );
        }
    }

    public override void OnOpenAniEnd()
    {
        UpdateByReward();
        // Removing before adding keeps exactly one OnDataUpdate subscription, even if this runs
        // more than once.
        EventManager.Instance.RemoveListener<DataUpdateEventArgs>(OnDataUpdate);
        EventManager.Instance.AddListener<DataUpdateEventArgs>(OnDataUpdate);
        base.OnOpenAniEnd();
    }

    private void UpdateByReward()
    {
        lerpValue = 0;
        if (isGetCoin)
        {
            SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlaySE(SE.GetCoin, true);
        }
    }

    private void OnDataUpdate(DataUpdateEventArgs e)
    {
        if (e.Api == ApiDefine.user_info)
        {
            // A user_info update replaces userData and the displayed heart count, then recomputes
            // the recovery time from the new last_heart_recover_date.
            userData = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo>();
            numHeart.text = userData.heart.ToString();
            SetupHeartTime();
        }
    }
}

public class ToResultWindowPara : WindowParameter
{
    public PuzzleFinish PuzzleFinishData { get; private set; }
    public int RewardHeart { get; private set; }
    public int RewardCoin { get; private set; }
    public int RewardStar { get; private set; }
        
    public PuzzleStageData StageData;
    /// <summary>
    /// Reads PuzzleFinishData, so Set must be called before this property is used.
    /// </summary>
    public PuzzleFinish.Chara CatDataInPuzzle { get { return PuzzleFinishData.chara; } }
    public int Score;

    /// <summary>
    /// Sums the finish data's rewards by kind: KIND_COIN into RewardStar, KIND_HEART into
    /// RewardHeart and KIND_CREDIT into RewardCoin. Other kinds are ignored. The totals are only
    /// added to, so a second Set on the same instance accumulates.
    /// </summary>
    public void Set(PuzzleFinish data)
    {
        PuzzleFinishData = data;
        foreach (PuzzleFinish.Reward r in data.reward)
        {
            if (r.obj_kind == (int)ObjKind.KIND_COIN)
            {
                RewardStar += r.obj_value;
            }
            if (r.obj_kind == (int)ObjKind.KIND_HEART)
            {
                RewardHeart += r.obj_value;
            }
            if (r.obj_kind == (int)ObjKind.KIND_CREDIT)
            {
                RewardCoin += r.obj_value;
            }
        }
    }
}


public class ResultBondsWindow : WindowBase
{
    [SerializeField] protected Slider m_SliderBondsLevel;
    [SerializeField] protected Text m_BondsLevel;
    [SerializeField] protected Text m_SystemMessage;
    [SerializeField] protected GameObject m_btnNext;
    [SerializeField] protected GameObject m_btnBack;
    [SerializeField] protected GameObject m_btnContinus;
    [SerializeField] protected GameObject m_iconLevelUp;
    protected int m_BondsExp;
    
    private const string TEXT_BONDS_POINT = "+{0}";
    private const string MESSAGE_LEVEL_UP = "絆が深まった";
    private const string MESSAGE_MAIN = "少し仲良くなった";
    private const string MESSAGE_SUDDEN = "とても仲良くなった";
    private const string MESSAGE_MAX_LEVEL = "現在公開中のレベルはここまでです";
    private ToResultWindowPara para;
    private int maxExpValue;
    private int bondsLv;
    
    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        // The back button stays disabled until ButtonSetting re-enables it for stages that are not
        // time puzzles.
        IsCanCloseByBackButton = false;

        para = p as ToResultWindowPara;
        m_btnBack.SetActive(false);
        m_btnContinus.SetActive(false);
        m_btnNext.SetActive(false);
        m_iconLevelUp.SetActive(false);

        // Experience gained in this puzzle. The tween in AddExp adds it to exp gradually.
        m_BondsExp = para.CatDataInPuzzle.exp_after - para.CatDataInPuzzle.exp;

        SetupUI();
        SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlaySE(SE.SE_014, true);
    }
    
    private void SetupUI()
    {
        SetupSliderBonds();
        if (para.CatDataInPuzzle.is_lvmax)
        {
            m_SystemMessage.text = MESSAGE_MAX_LEVEL;
        }
        else if (para.StageData.ClearMission.IsTimePuzzle)
        {
            m_SystemMessage.text = MESSAGE_SUDDEN;
        }
        else
        {
            m_SystemMessage.text = MESSAGE_MAIN;
        }
    }

    private void SetupSliderBonds()
    {
        bondsLv = para.CatDataInPuzzle.lv;
        if (para.CatDataInPuzzle.is_lvmax)
        {
            m_SliderBondsLevel.value = 1;
        }
        else
        {
            // The slider shows progress within the current level. Example: lv thresholds of 100
            // and 250 with exp 160 give maxExpValue 150 and a slider value of 0.4. The label first
            // shows the gained amount over that span.
            int min = MasterCharacterExp.GetMasterExpByLv(para.CatDataInPuzzle.lv);
            int max = MasterCharacterExp.GetMasterExpByLv((para.CatDataInPuzzle.lv + 1));
            maxExpValue = max - min;
            m_BondsLevel.text = bondsLv.ToString() + "  経験値 : " + m_BondsExp + "/" + maxExpValue;
            m_SliderBondsLevel.value = (float)(para.CatDataInPuzzle.exp - min) / maxExpValue;
        }
    }

    public void OnClick_Next()
    {
        CloseWindow();
    }

    public void OnClick_Continus()
    {
        StageList data = new StageList()
        {
            category = para.PuzzleFinishData.next_stage.category,
            event_id = para.PuzzleFinishData.next_stage.event_id,
            stage_id = para.PuzzleFinishData.next_stage.stage_id,
        };

        ToStageWindowPara arg =
            new ToStageWindowPara(data, ToStageWindowPara.From.PuzzleWin);

        PuzzleUIManager.Instance.Open<MapStageWindiow>(arg);
    }
    
    /// <summary>
    /// Time puzzles go on to the score window with the same parameter. Other stages fade out and
    /// return to the Map scene.
    /// </summary>
    protected override void OnClose (WindowParameter p)
    {
        base.OnClose(p);
        if (para.StageData.ClearMission.IsTimePuzzle)
        {
            PuzzleUIManager.Instance.Open<ResultScoreWindow>(para);
        }
        else
        {
            PuzzleUIManager.Instance.FadeIn(() =>
            {
                SingletonDontDestroyMonoBehaviour<SceneSwitch>.Instance.ChangeScene(SceneSwitch.SceneID.Map);
            });
        }
    }

    public override void OnOpenAniEnd()
    {
        // At max level the tween is skipped and the buttons are set up at once.
        if (!para.CatDataInPuzzle.is_lvmax)
        {
            AddExp(m_BondsExp);
        }
        else
        {
            OnCompleteAddExp();
        }
        base.OnOpenAniEnd();
    }

    /// <summary>
    /// iTween calls OnUpdateAddExp and OnCompleteAddExp by their string names, so renaming those
    /// methods breaks the animation. Values run linearly from 0 to addExp over one second.
    /// </summary>
    private void AddExp(int addExp)
    {
        // tween
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f,
            "to", (float) addExp,
            "time", 1.0f,
            "easeType", iTween.EaseType.linear,
            "onupdate", "OnUpdateAddExp",
            "oncomplete", "OnCompleteAddExp")
        );
    }

    private void OnUpdateAddExp(float addExp)
    {
        float value = m_SliderBondsLevel.value;
        // exp is re-measured from the threshold of the current bondsLv on every callback, so one
        // level-up is applied per callback. A bigger jump carries into later callbacks.
        float exp = (para.CatDataInPuzzle.exp + addExp) - (MasterCharacterExp.GetMasterExpByLv(bondsLv));
        float tempExp = exp / maxExpValue;
        float new_value = tempExp;
        bool levelUp = false;

        // Continuing the example with a gain of 120: at addExp 100, exp is 160 and tempExp 1.07.
        // That is a level-up with 10 left over, bondsLv becomes 4, and maxExpValue becomes the
        // span of the next level.
        if (tempExp >= 1)
        {
            levelUp = true;
            new_value = tempExp - 1;
            exp = new_value * maxExpValue;
            bondsLv++;
            maxExpValue = MasterCharacterExp.GetMasterExpByLv(bondsLv + 1) -
                          MasterCharacterExp.GetMasterExpByLv(bondsLv);
            new_value = exp / maxExpValue;
        }

        m_SliderBondsLevel.value = new_value;
        if (levelUp)
        {
            Debug.Log("Level Up!");
            m_SystemMessage.text = MESSAGE_LEVEL_UP;
            m_iconLevelUp.SetActive(true);
        }

        m_BondsLevel.text = bondsLv.ToString() + "  経験値 : " + (int) exp + "/" + maxExpValue;
    }

    private void OnCompleteAddExp()
    {
        // The final local level is compared with the server's lv_after. A mismatch is only logged.
        if (bondsLv != para.CatDataInPuzzle.lv_after)
        {
            Debug.LogError("Lv is Wrong!!");
        }

        ButtonSetting();
    }

    private void ButtonSetting()
    {
        if (para.StageData.ClearMission.IsTimePuzzle)
        {
            m_btnNext.SetActive(true);
        }
        else
        {
            IsCanCloseByBackButton = true;
            // Back alone, moved to the centre, is shown when the character is released, a map
            // event is active, there is no next stage, or the first tutorial is not finished.
            // Otherwise Back and Continue are both shown.
            if (para.CatDataInPuzzle.is_released ||
                SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PuzzleToMapData.IsMapEvent() ||
                para.PuzzleFinishData.next_stage == null ||
                SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsFirstTutorial() != TutorialFirstStep.END)
            {
                m_btnBack.SetActive(true);
                Vector3 btn = m_btnBack.transform.localPosition;
                m_btnBack.transform.localPosition = new Vector3(0, btn.y, btn.z);
            }
            else
            {
                m_btnBack.SetActive(true);
                m_btnContinus.SetActive(true);

            }
        }
    }
}

public class ResultRewardWindow : WindowBase
{
    [SerializeField] protected Text m_PresentCoinNum;
    [SerializeField] protected Text m_PresentHeartNum;
    [SerializeField] protected Text m_PresentStarNum;
    [SerializeField] private Transform objHeart;
    [SerializeField] private Transform objStar;
    [SerializeField] private Transform objCoin;
    /// <summary>
    /// The row is the number of shown rewards minus one. Its columns give x positions, used in the
    /// order star, heart, coin.
    /// </summary>
    private int[,] posList = new int[,] {
        { 0, 0, 0 },
        { -120, 120, 0 },
        { -170, 0, 170 },
    };
    private Vector2 pos = new Vector2(0, 45);

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        SetupUI(p as ToResultWindowPara);
        SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlaySE(SE.SE_013, true);
    }

    private void SetupUI(ToResultWindowPara para)
    {
        // num ends as the count of nonzero rewards minus one, and -1 when all three are zero.
        int num = 2;

        if (para.RewardStar == 0)
        {
            num -= 1;
        }

        if (para.RewardHeart == 0)
        {
            num -= 1;
        }

        if (para.RewardCoin == 0)
        {
            num -= 1;
        }

        if (num < 0)
        {
            Debug.LogError("No Reward!");
            return;
        }

        // Example: star 0, heart 5, coin 100 gives num 1, which puts the heart at x -120 and the
        // coin at x 120. Both use the y of 45 in pos.
        int count = 0;

        if (para.RewardStar != 0)
        {
            pos.x = posList[num, count];
            count++;
            m_PresentStarNum.text = para.RewardStar.ToString();
            objStar.localPosition = pos;
        }
        else
        {
            objStar.gameObject.SetActive(false);
        }

        if (para.RewardHeart != 0)
        {
            pos.x = posList[num, count];
            count++;
            m_PresentHeartNum.text = para.RewardHeart.ToString();
            objHeart.localPosition = pos;
        }
        else
        {
            objHeart.gameObject.SetActive(false);
        }

        if (para.RewardCoin != 0)
        {
            pos.x = posList[num, count];
            count++;
            m_PresentCoinNum.text = para.RewardCoin.ToString();
            objCoin.localPosition = pos;
        }
        else
        {
            objCoin.gameObject.SetActive(false);
        }

        m_PresentCoinNum.text = para.RewardCoin.ToString();
    }

    public void OnClick_Next()
    {
        CloseWindow();
    }

    protected override void OnClose (WindowParameter p)
    {
        base.OnClose(p);
        // Closing this window opens the bonds window with the same parameter, continuing the
        // result chain.
        PuzzleUIManager.Instance.Open<ResultBondsWindow>(p);
    }
}

public class ResultScoreWindow : WindowBase
{
    [SerializeField] private Text txtScore;
    [SerializeField] private Text txtBonus;
    [SerializeField] private Text txtBonusPoint;
    [SerializeField] private GameObject btnBack;
    [SerializeField] private GameObject btnRetry;
    [SerializeField] private GameObject imageScoreRank;

    private const string TEXT_BONUS = "({0}%)";
    private ToResultWindowPara para;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        // para is set before SetupUI and the base call, because SetupUI reads it.
        para = p as ToResultWindowPara;
        SetupUI();
        base.OnOpenBeforeAni(p);
        SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlaySE(SE.SE_014, true);
    }

    private void SetupUI()
    {
        SetScore();
        // The rank image is shown only when the finish data reports a renewed high score.
        imageScoreRank.SetActive(para.PuzzleFinishData.high_score_renew);
        // Retry is hidden and Back is centred when the character is released or a map event is
        // active. These are the same conditions the bonds window uses, minus the next-stage and
        // tutorial checks.
        if (para.CatDataInPuzzle.is_released ||
            SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PuzzleToMapData.IsMapEvent())
        {
            btnBack.SetActive(true);
            btnRetry.SetActive(false);

            Vector3 btn = btnBack.transform.localPosition;
            btnBack.transform.localPosition = new Vector3(0, btn.y, btn.z);
        }
        else
        {
            btnBack.SetActive(true);
            btnRetry.SetActive(true);
        }
    }

    private void SetScore()
    {
        if (!SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsUseLocalData)
        {
            txtScore.text = PuzzleDataManager.Instance.PuzzleScore_Int.ToString();

            float bounus = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.CatScoreBouns;

            txtBonus.text =
                string.Format(TEXT_BONUS, SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.CatScoreBounsInt);

            // 加算された量
            float bonusPoint = PuzzleDataManager.Instance.PuzzleScore_Int * bounus / (1 + bounus) ;

            txtBonusPoint.text = ((int) bonusPoint).ToString();
        }
        else
        {
            // With local data the score comes from para.Score and the percentage from
            // UserInfo.chara_level_bonus.
            txtScore.text = para.Score.ToString();

            int bonus = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo>().chara_level_bonus;

            txtBonus.text = string.Format(TEXT_BONUS, bonus);

            txtBonusPoint.text = 9999999.ToString();
        }
    }

    protected override void OnClose (WindowParameter p)
    {
        // Fades out and returns to the Map scene.
        PuzzleUIManager.Instance.FadeIn(() =>
        {
            SingletonDontDestroyMonoBehaviour<SceneSwitch>.Instance.ChangeScene(SceneSwitch.SceneID.Map);
        });
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }

    public void OnClick_Retry()
    {
        // Rebuilds the stage that started this puzzle and reopens its stage window marked as a
        // score-attack retry.
        ToStageWindowPara arg = new ToStageWindowPara(
            new StageList(){
                category = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.PuzzleStartData.stage.category,
                event_id = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.PuzzleStartData.stage.event_id,
                stage_id = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.PuzzleStartData.stage.stage_id
            }, ToStageWindowPara.From.ScoreAttPuzzleRetry);
        
        PuzzleUIManager.Instance.Open<MapStageWindiow>(arg);
    }
}
