/*
 * Runs the in-puzzle HUD. OnOpen looks up the score, mission, limit, skill and scoop views among
 * its children by name. SetData then binds those views to the stage data and the PuzzlePanel, so
 * it must follow OnOpen and come before anything that uses the panel. During play, callers
 * subtract or add moves, fill the skill gauge, report deleted pieces and query mission and limit
 * state; OnDeletePiece feeds missions, delete records, score and per-color counts. A coroutine
 * plays chart-level changes by pausing the panel, adding the waiting pieces and resuming, and the
 * debug handlers force wins, losses, moves and score multipliers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleMainWindow : WindowBase
{

    #region View
    protected ScoreView scoreView;
    protected MissionView missionView;
    protected LimitView moveView;
    protected SkillController skillButton;
    protected ScoopController scoopController;
    #endregion

    [SerializeField]
    Button btnPause;
    [SerializeField]
    Text stageID;

    [SerializeField]
    Button pauseBtn;


    protected GameObject testMenu;
    protected GameObject skillSelectMenu;

    public MissionView MissionView
    {
        get { return missionView; }
    }

    protected PuzzlePanel puzzlePanel { get; private set; }

    public BombEventView BombEventView { get; private set; }

    /// <summary>
    /// Per-color delete counts. OnOpen creates the dictionary empty each time, and OnDeletePiece
    /// increments it.
    /// </summary>
    public Dictionary<PieceColor, int> DeletePieces { get; protected set; }
    public int DeletePieceCount
    {
        get
        {
            int num = 0;
            // Sums all colors, so counts of 3 and 2 give 5. It relies on DeletePieces existing,
            // which OnOpen ensures.
            foreach (var del in DeletePieces)
            {
                num += del.Value;
            }

            return num;
        }
    }

    protected override void OnOpen(WindowParameter p)
    {
        // The test menu and the skill-select menu start hidden; the skill-select UI is initialised
        // before it is hidden.
        testMenu = Helper.FindChild(this, "testMenu");
        testMenu.SetActive(false);

        skillSelectMenu = Helper.FindChild(this, "skillSelectMenu");
        skillSelectMenu.GetComponent<SKillTestUI>().Init();
        skillSelectMenu.SetActive(false);

        missionView = Helper.FindChild<MissionView>(this, "Missions");
        moveView = Helper.FindChild<LimitView>(this, "LimitView");
        scoreView = Helper.FindChild<ScoreView>(this, "ScoreView");
        skillButton = Helper.FindChild<SkillController>(this, "skillButton");

        BombEventView = Helper.FindChild<BombEventView>(this, "BombEventView");
        // The bomb event view is set from map data at open, separately from SetData.
        BombEventView.Init(DataManager.Instance.MapToPuzzleData.IsBombEvent);

        scoopController = Helper.FindChild<ScoopController>(this, "btnItem");

        DeletePieces = new Dictionary<PieceColor, int>();

        TutorialCheck();
    }

    public virtual void SetData(
        PuzzleStageData data,
        PuzzlePanel puzzlePanel)
    {
        this.puzzlePanel = puzzlePanel;

        skillButton.Init(puzzlePanel);

        scoopController.Init(this, puzzlePanel);

        scoreView.InitView(data.ClearMission.Scores);

        // The same LimitView counts either moves or time, depending on IsTimePuzzle.
        moveView.Init(data.ClearMission.MoveCount,
            data.ClearMission.IsTimePuzzle);

        missionView.SetMission(data);

        // Time puzzles show no stage number.
        if (data.ClearMission.IsTimePuzzle)
        {
            stageID.text = string.Empty;
        }
        else
        {
            stageID.text = data.StageID.ToString();
        }

        // The Debugs child is shown only in test mode.
        Helper.FindChild(this, "Debugs").SetActive(InspectorField.Values.IsInTestMode);
    }

    protected override void OnDestroy()
    {
    }

    #region Function

    /// <summary>
    /// 取得星級數
    /// </summary>
	public virtual int GetStarCount()
    {
        // Two reached score targets give 2 + 1 = 3 stars.
        int starCount = scoreView.GetNumOfTargetOn();

        //消滅所有目標，額外加1星
        starCount += 1;

        return starCount;
    }

    /// <summary>
    /// 是否完成所有任務
    /// </summary>
    public bool IsAllMissionComplete()
    {
        // A time puzzle counts as complete only after its timer is over, even when every mission
        // is done, which is why OnClick_Win sets the limit to 0.
        if (moveView.IsTimePuzzle)
        {
            if (!moveView.IsOver)
                return false;
        }
        return missionView.IsAllMissionComplete();
    }

    public virtual void AddMoveCount(int _value)
    {
        moveView.Add(_value);
    }

    public virtual void AddSkillGaugeByPercentage(float percentage)
    {
        skillButton.AddSkillGaugeByPercentage(percentage);
    }

    public virtual void SubMoveCount(bool isNomalSub, int _value = 1)
    {
        moveView.Sub(isNomalSub, _value);
    }

    public int GetRemainingMoveCount()
    {
        return moveView.GetRemainingMoveCount();
    }

    public virtual bool IsMoveCountZero()
    {
        return moveView.IsOver;
    }

    #endregion

    public void SetButtonTouchEnable(bool flag)
    {
        btnPause.enabled = flag;
    }

    public void OnClick_Pause()
    {
        // Each guard silently ignores the press: the button is non-interactable in the tutorial
        // stage, the panel is not taking input, or stage test mode is on.
        if (!pauseBtn.interactable)
            return;

        if (!puzzlePanel.IsCanInput)
            return;

        if (DataManager.Instance.IsInStageTestMode)
            return;

        ToPauseWindowPara para = new ToPauseWindowPara(
            missionView.MissionTargetItemList);
        PuzzleUIManager.Instance.Open<PuzzlePauseWindow>(para);
    }

    public void OnDeletePiece_AddSkillPoint()
    {
        skillButton.OnDeleteOnePiece(1);
        return;
    }



    /// <summary>
    /// 這是在每消掉一種色時發動的
    /// </summary>
    public virtual void OnDeletePiece(PieceData data)
    {
        // Missions see the piece first. The score mission is then updated with the new total at
        // the end.
        missionView.OnDeletePiece(data);

        PuzzleDataManager.Instance.AddPieceDeleteRecord(data);

        int addExp = PuzzleDataManager.Instance.GetPieceScore(data);
        // The multiplier is applied and the result truncated, so a base score of 15 with the debug
        // multiplier of 10 gives 150, and with 1.5 gives 22.
        addExp = (int)(addExp * PuzzleTester.Instance.ScoreMul);
        // A color missing from the dictionary is added at 0 before the increment, so its first
        // delete makes it 1.
        if (!DeletePieces.ContainsKey(data.Color))
        {
            DeletePieces.Add(data.Color, 0);
        }
        DeletePieces[data.Color]++;

        // The score is added before it is read back, so the view and the score mission show a
        // total that includes this piece.
        PuzzleDataManager.Instance.AddPuzzleScore(addExp);
        scoreView.SetScore(PuzzleDataManager.Instance.PuzzleScore_Int);

        missionView.SetValue(DeleteTarget.Score,
            PuzzleDataManager.Instance.PuzzleScore_Int);
    }

    public void ShowBackFade(bool isShow)
    {
        skillButton.ShowBackFade(isShow);
    }

    public virtual bool CheckEnemyFirstAttack()
    {
        return false;
    }

    #region GetPosition
    // 技能槽位置
    public Vector3 GetGaugePos()
    {
        return skillButton.transform.position;
    }

    // 回合數移動量位置
    public Vector3 GetMoveCountUIPos()
    {
        if (moveView != null)
        {
            return moveView.transform.position;
        }
        else
        {
            return Vector3.zero;
        }
    }

    // 角色HP位置
    public virtual Vector3 GetPlayerHpUIPos()
    {
        return Vector3.zero;
    }

    // 任務列表位置
    public Vector3 GetMissionViewPos()
    {
        if (missionView != null)
        {
            return missionView.transform.position;
        }
        else
        {
            return Vector3.zero;
        }
    }
    #endregion

    public void ChartChangeEffect(int chartLevel)
    {
        // The coroutine runs on the panel's MonoBehaviour, so it ends if the panel is deactivated
        // or destroyed, not when this window is.
        puzzlePanel.StartCoroutine(ChartChangeEffectProgress(chartLevel));
    }

    public void ForbidInput(bool isForbid)
    {

    }

    private IEnumerator ChartChangeEffectProgress(int chartLevel)
    {
        skillButton.ShowBackFade(true);
        // Play is paused for the effect and resumed at the end; the early exit below also
        // resumes it and hides the fade.
        puzzlePanel.PauseGameState();

        List<ChartWaitData> chartWaitDatas = new List<ChartWaitData>();
        // Only waiting positions whose current piece is Normal are raised above the fade; they are
        // lowered again at the end.
        List<BasePiece2> pieces = new List<BasePiece2>();

        for (int i = 0; i < puzzlePanel.Pool.waitChartPiece.Count; i++)
        {
            ChartWaitData cwd = puzzlePanel.Pool.waitChartPiece[i];
            if (cwd.Data.ChartLevel == chartLevel)
            {
                chartWaitDatas.Add(cwd);

                BasePiece2 piece = puzzlePanel.Pool.GetPiece(cwd.Index);
                if (piece != null && piece.PieceType == PieceType.Normal)
                {
                    pieces.Add(piece);
                    piece.ChangeLayer(PuzzleBaseSetting.Values.TopLayer);
                }
            }
        }

        // When nothing waits at this level, the panel resumes and the fade hides at once, with no
        // waits.
        if (chartWaitDatas.Count == 0)
        {
            puzzlePanel.ContinueGameState();
            skillButton.ShowBackFade(false);
            yield break;
        }

        yield return new WaitForSeconds(1f);

        for (int i = 0; i < chartWaitDatas.Count; i++)
        {
            // Level 2 plays ChartIn_01, level 3 plays ChartIn_02, and any other level plays
            // ChartIn_03 at each grid found.
            Grid grid = puzzlePanel.Pool.GetGrid(chartWaitDatas[i].Index);

            if (grid != null)
            {
                if (chartLevel == 2)
                {
                    EffectManager.Instance.Play(
                        EffectManager.Name.ChartIn_01, grid.WorldPos);
                }
                else if (chartLevel == 3)
                {
                    EffectManager.Instance.Play(
                        EffectManager.Name.ChartIn_02, grid.WorldPos);
                }
                else
                {
                    EffectManager.Instance.Play(
                        EffectManager.Name.ChartIn_03, grid.WorldPos);
                }
            }
        }

        yield return new WaitForSeconds(1.2f);

        // Matching entries are added to the board and removed in place, and i-- keeps the next
        // entry from being skipped. With [A lv2, B lv2, C lv3] at level 2, A is removed, i returns
        // to 0, B is removed, and C is left.
        for (int i = 0; i < puzzlePanel.Pool.waitChartPiece.Count; i++)
        {
            ChartWaitData cwd = puzzlePanel.Pool.waitChartPiece[i];

            if (cwd.Data.ChartLevel == chartLevel)
            {
                puzzlePanel.Pool.AddPiece(cwd.Index, cwd.Data, true);

                puzzlePanel.Pool.waitChartPiece.RemoveAt(i);

                i--;
            }
        }

        foreach (BasePiece2 piece in pieces)
        {
            piece.BackToDefaultLayer();
        }

        puzzlePanel.ContinueGameState();
        skillButton.ShowBackFade(false);
    }

    public LimitView GetLimitView()
    {
        return moveView;
    }

    /// <summary>
    /// 任務未達成且限定回數是否即將用盡
    /// </summary>
    public bool IsLastMinute()
    {
        // Time puzzles ask the limit view alone. Move puzzles return false once all missions are
        // complete and otherwise ask the limit view.
        if (moveView.IsTimePuzzle)
        {
            return moveView.IsLastMinute();
        }
        if (missionView.IsAllMissionComplete())
        {
            return false;
        }

        return moveView.IsLastMinute();
    }

    public void OnStatueFound(int remainingCount)
    {
    }

    public void HideUIWhenLastBounsPlaying()
    {
        scoopController.gameObject.SetActive(false);
        skillButton.HideUIWhenLastBounsPlaying();
    }

    public IEnumerator UseSkillByLastBouns()
    {
        return skillButton.UseSkillByLastBouns();
    }

    public bool IsSkillGaugeMax()
    {
        return skillButton.IsSkillGaugeMax();
    }

    public void UnlockScoopBtn()
    {
        scoopController.ShowBtn();
    }

    public override void OnClickBackButtonCantUse()
    {
        // Only in stage 1, while the panel waits for input, is the back press handed to the
        // tutorial handler.
        if (puzzlePanel.NowState == PuzzlePanel.State.WaitingInput
            && puzzlePanel.StageData.StageID == 1)
        {
            BaseUIManager.Instance.OnClickBackInTutorial();
        }
    }

    /// <summary>
    /// Tutorialの制御
    /// </summary>
    private void TutorialCheck()
    {
        // Pause is disabled in stage 1 only while tutorial checks are on; OnClick_Pause then
        // ignores presses.
        if (!PuzzleManager.IsCheckTutorial())
            return;

        if (DataManager.Instance.MapToPuzzleData.PuzzleStartData.stage.stage_id == 1)
        {
            pauseBtn.interactable = false;
        }
    }

    /// <summary>
    /// Unity calls this when the app is paused or resumed. Outside the editor, a pause opens the
    /// pause window, subject to OnClick_Pause's guards.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (Application.isEditor)
            return;

        if (pause)
        {
            OnClick_Pause();
        }
    }






    /*=====debugTool=====*/
    public void OnClick_TestMenu(Text text)
    {
        // Most debug handlers check the panel's input flag first. This one toggles the menu, and
        // the label shows the menu's new state.
        var pp = FindObjectOfType<PuzzlePanel>();
        if (!pp.IsCanInput)
            return;


        testMenu.SetActive(!testMenu.activeSelf);
        text.text = testMenu.activeSelf ? "Close Test Menu" : "Open Test Menu";

    }

    public void OnClick_FreeReplace(Text text)
    {
        PuzzleTester.Instance.IsFreeReplace = !PuzzleTester.Instance.IsFreeReplace;
        // The label reflects the new toggle state, and the menu hides 0.1 seconds later.
        text.text = PuzzleTester.Instance.IsFreeReplace ? "自由交換 On" : "自由交換 Off";
        StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.1f, () =>
        {
            testMenu.SetActive(false);
        });
    }

    public void OnClick_Win2(Text text)
    {
        var pp = FindObjectOfType<PuzzlePanel>();
        if (!pp.IsCanInput)
            return;

        missionView.ClearAllMissionImmediate();
        // Clears missions and removes 1000 moves, then after 0.1 seconds forces the panel into
        // PieceFalling and hides the menu.
        moveView.Sub(false, 1000);
        text.text = "Win no bouns !!";
        StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.1f, () =>
        {
            pp.ForceChangeState(PuzzlePanel.State.PieceFalling);
            testMenu.SetActive(false);
        });
    }

    public void OnClick_Win(Text text)
    {
        var pp = FindObjectOfType<PuzzlePanel>();
        if (!pp.IsCanInput)
            return;

        missionView.ClearAllMissionImmediate();
        // For time puzzles the limit is set to 0, because IsAllMissionComplete also needs the
        // timer to be over.
        if (GetLimitView().IsTimePuzzle)
        {
            GetLimitView().Set(0);
        }

        text.text = "Win !!";
        StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.1f, () =>
        {
            pp.ForceChangeState(PuzzlePanel.State.PieceFalling);
            testMenu.SetActive(false);
        });
    }

    public virtual void OnClick_Lost(Text text)
    {
        var pp = FindObjectOfType<PuzzlePanel>();
        if (!pp.IsCanInput)
            return;


        // Removes 100 moves without clearing missions, then forces PieceFalling after the delay.
        moveView.Sub(false, 100);
        text.text = "Lose !!";
        StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.1f, () =>
        {
            pp.ForceChangeState(PuzzlePanel.State.PieceFalling);
            testMenu.SetActive(false);
        });
    }

    public void OnClick_AddMoveCount(Text text)
    {
        text.text += "!";
        moveView.Add(20);
        StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.1f, () =>
        {
            testMenu.SetActive(false);
        });

    }

    public void OnClick_Shuffle(Text text)
    {
        text.text += "!";
        var pp = FindObjectOfType<PuzzlePanel>();
        // Returns only when input is off and the state is not WaitingInput. In WaitingInput it
        // shuffles even with input off.
        if (!pp.IsCanInput && pp.NowState != PuzzlePanel.State.WaitingInput)
            return;


        pp.GetNowState<WaitingInputState>().Shuffle();
        StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.1f, () =>
        {
            testMenu.SetActive(false);
        });
    }

	public void OnClick_ChangeSkill(Text text)
	{
	}

    public void OnClick_Exp(Text text)
    {
        text.text = " √ Exp10倍 !";
        // Sets the multiplier that OnDeletePiece applies, so later scores are ten times higher.
        PuzzleTester.Instance.ScoreMul = 10.0f;
        StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.1f, () =>
        {
            testMenu.SetActive(false);
        });
    }

    public void OnClick_SkillGaugeMAX(Text text)
    {
        var pp = FindObjectOfType<PuzzlePanel>();
        if (!pp.IsCanInput)
            return;

        text.text += "!";
        // Passes 5, more than the 1 that fills the gauge elsewhere, then forces the panel into
        // PieceDeleting after the delay.
        PuzzleUIManager.Instance.Main.AddSkillGaugeByPercentage(5);
        StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.1f, () =>
        {
            pp.ForceChangeState(PuzzlePanel.State.PieceDeleting);
            testMenu.SetActive(false);
        });
    }

    public void OnClick_CloseUI(Text text)
    {
        // Toggles the character: a hidden one plays its idle animation, and a shown one is hidden.
        if (Live2DCharaManager.Instance.IsHide())
        {
            Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_Idle);
        }
        else
        {
            Live2DCharaManager.Instance.Hide();
        }
        StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.1f, () =>
        {
            testMenu.SetActive(false);
        });
    }

    public void OnClick_MoveCount5(Text text)
    {
        // Sets the remaining limit to 5 directly, with no input check.
        moveView.Set(5);
        StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.1f, () =>
        {
            testMenu.SetActive(false);
        });
    }
}
