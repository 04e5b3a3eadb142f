/*
 * Runs the puzzle panel state in which the board waits for a swipe. Enter starts two countdowns
 * that Update ticks every frame. One runs the win/lose check; if play goes on, it searches for a
 * possible match, shuffles when none exists, and only then opens input. The other shows a hint for
 * the match that was found. A swipe stores a ToPieceExchangeParameter, which GetNextState turns
 * into a PieceExchange transition; a finished shuffle or last-bonus conversion leads to
 * PieceFalling instead. Otherwise the state stays where it is.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using mtPuzzle;

public class WaitingInputState : PuzzlePanelBaseState
{
    /// <summary>
    /// Filled by OnInputEvent; once non-null, GetNextState hands it to the PieceExchange state.
    /// </summary>
    private ToPieceExchangeParameter toNextPara;
    private List<EffectBase> ebs = new List<EffectBase>();
    /// <summary>
    /// Set when ChangeMoveCountToLineBomb finishes, so GetNextState moves on to PieceFalling.
    /// </summary>
    private bool toPieceFalling = false;
    /// <summary>
    /// Set by the shuffle coroutine's completion callback; also leads to PieceFalling.
    /// </summary>
    private bool isShuffle = false;

    /// <summary>
    /// Possible match found by HitFinder; null means no move exists. It gates IsCanInput and feeds
    /// ShowHit.
    /// </summary>
    private HitFinder.HitData hitData;
    private HitEffect hitEffect;
    private Countdown showHitDelayTime;

    private Countdown shuffleCheckDelayTime;

    /// <summary>
    /// The touch handler is attached once for the object's lifetime, and Quit detaches it.
    /// </summary>
    public WaitingInputState(PuzzlePanel puzzlePanel) : base(PuzzlePanel.State.WaitingInput, puzzlePanel)
    {
        this.puzzlePanel.Input.OnTouchPiece += OnInputEvent;
    }

    /// <summary>
    /// 是否能判斷是否要更換棋子狀態
    /// 一定要等到檢測Hit也做好後才把這個開啟
    /// </summary>
    public bool IsCanInput { get; private set; }

    public override void Enter(PuzzleStateParameter para)
    {
        PuzzleDataManager.Instance.DeletePieceCountInOneState = 0;
        EventManager.Instance.Sent<OnEnterWaitingInputState>(new OnEnterWaitingInputState(PuzzleUIManager.Instance.Main.IsAllMissionComplete()));

        // If the panel has already left WaitingInput at this point, the countdowns, piece
        // notifications, UI unlock and tutorial check are all skipped.
        if (puzzlePanel.NowState != PuzzlePanel.State.WaitingInput) return;

        // Input stays closed until DelayCheck has both ruled out game over and found a hit.
        IsCanInput = false;
        shuffleCheckDelayTime = new Countdown(PuzzleBaseSetting.Values.Shuffle_Check_Delay_Time, DelayCheck);
        shuffleCheckDelayTime.Start(true);
        showHitDelayTime = new Countdown(PuzzleBaseSetting.Values.Show_Hit_Delay_Time, ShowHit);
        showHitDelayTime.Start(true);

        // Every occupied grid's piece is notified that the waiting state has begun.
        foreach (Grid _g in piecePool.Grids_Array)
        {
            if (_g.IsHadPiece)
                _g.GetPiece().OnEnterWaitingInputStateEvent();
        }
        PuzzleUIManager.Instance.ForbidAllPlayerUIInput(false);

        TutorialCheck();
    }

    public override void Update()
    {
        puzzlePanel.Input.InputUpdate();
        shuffleCheckDelayTime.Update();
        showHitDelayTime.Update();
        CheckChangeBGM();
        CheckChangeCatAni();
        // Escape, which is also the Android back button in Unity, opens the pause menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PuzzleUIManager.Instance.Main.OnClick_Pause();
        }
    }

    public override void Quit()
    {
        // Effects still running in ebs and the hint effect are cut off, so nothing from this state
        // keeps playing into the next one.
        for (int i = 0; i < ebs.Count; i++) ebs[i].StopImmediately();

        puzzlePanel.Input.OnTouchPiece -= OnInputEvent;
        puzzlePanel.touchMark.gameObject.SetActive(false);

        if (hitEffect != null)
        {
            hitEffect.StopImmediately();
        }
        // Undoes the UI unlock done in Enter.
        PuzzleUIManager.Instance.ForbidAllPlayerUIInput(true);
    }

    public override PuzzlePanel.State GetNextState(out PuzzleStateParameter para)
    {
        para = null;

        // A pending exchange takes priority over falling or shuffling; returning base.State keeps
        // this state active.
        if (toNextPara != null)
        {
            para = toNextPara;
            return PuzzlePanel.State.PieceExchange;
        }
        else if (toPieceFalling || isShuffle)
        {
            return PuzzlePanel.State.PieceFalling;
        }

        return base.State;
    }

    private void OnInputEvent(Vector2 selectIndex, PuzzleInput.Dir dir)
    {
        // Swipes arriving before DelayCheck completes, or when the board has no match, are
        // ignored.
        if (!IsCanInput) return;

        var _bp = puzzlePanel.Pool.GetPiece(selectIndex);
        if (_bp == null) return;
        Vector2 _nextIndex = GetNextIndex(selectIndex, dir);

        // The parameter is recorded even when the swap is not allowed; IsCanExchange tells the
        // next state which case applies.
        bool _isCanExchange = puzzlePanel.Pool.IsReplaceable(selectIndex, _nextIndex);

        this.toNextPara = new ToPieceExchangeParameter
        {
            SelectIndex = selectIndex,
            SelectPiece = _bp,
            TargetIndex = _nextIndex,
            TargetPiece = puzzlePanel.Pool.GetPiece(_nextIndex),
            InputDir = dir,
            IsCanExchange = _isCanExchange,
        };
    }

    /// <summary>
    /// 獲得下個輸入的方向
    /// </summary>
    private Vector2 GetNextIndex(Vector2 nowIndex, PuzzleInput.Dir dir)
    {
        // Up raises y and Down lowers it. Any other direction, Right included, falls through to x
        // + 1. For example, (3,4) with Left gives (2,4).
        if (dir == PuzzleInput.Dir.Up)
        {
            return new Vector2(nowIndex.x, nowIndex.y + 1);
        }
        else if (dir == PuzzleInput.Dir.Down)
        {
            return new Vector2(nowIndex.x, nowIndex.y - 1);
        }
        else if (dir == PuzzleInput.Dir.Left)
        {
            return new Vector2(nowIndex.x - 1, nowIndex.y);
        }
        return new Vector2(nowIndex.x + 1, nowIndex.y);
    }

    /// <summary>
    /// The win/lose check runs as a coroutine on the panel. Only when it reports no game over is a
    /// hit searched for. If CheckShuffle finds none, it starts a shuffle and IsCanInput stays
    /// false.
    /// </summary>
    private void DelayCheck()
    {
        puzzlePanel.StartCoroutine(CheckWinOrLose((isGameOver) =>
        {
            if (!isGameOver)
            {
                CheckShuffle();
                this.IsCanInput = hitData != null;
            }
        }));
    }

    private void CheckShuffle()
    {
        // Cleared first so a hint from an earlier entry cannot survive a failed search.
        hitData = null;
        var _hf = new HitFinder(piecePool);
        hitData = _hf.FindHit();
        if (hitData == null)
        {
            Shuffle();
        }
    }

    /// <summary>
    /// Pauses the game and locks UI for the animation, then unpauses and sets isShuffle so
    /// GetNextState moves to PieceFalling.
    /// </summary>
    public void Shuffle()
    {
        PuzzleUIManager.Instance.ForbidAllPlayerUIInput(true);
        EventManager.Instance.Sent<OnGamePauseEventArgs>(new OnGamePauseEventArgs(true));
        piecePool.StartCoroutine(ShuffleWithEffect(() =>
        {
            EventManager.Instance.Sent<OnGamePauseEventArgs>(new OnGamePauseEventArgs(false));
            PuzzleUIManager.Instance.ForbidAllPlayerUIInput(false);
            this.isShuffle = true;
        }));
    }

    private IEnumerator ShuffleWithEffect(NoParameterDel onOver)
    {
        SoundManager.Instance.PlaySE(SE.Shuffle);
        EffectManager.Instance.Play(EffectManager.Name.ShuffleCutin, Vector3.zero);
        // The cut-in plays for 0.3 s before the board data changes.
        yield return new WaitForSeconds(0.3f);
        var _oldColors = GetColors(piecePool.Pieces);

        /*** Shuffle ***/
        piecePool.Shuffle(false);
        /*** Shuffle ***/

        var _newColors = GetColors(piecePool.Pieces);

        // The hint points at pieces whose colors are about to change, so it is stopped.
        if (hitEffect != null && hitEffect.IsLive) hitEffect.StopImmediately();

        // After the shuffle, each normal piece is first painted back to the color its index had
        // before. The board therefore looks unchanged until the reveal loop below.
        for (int i = 0; i < piecePool.Pieces.Count; i++)
        {
            var _p = piecePool.Pieces[i];
            if (_p == null)
                continue;
            if (!(_p is NormalPiece2))
                continue;
            if (!_oldColors.ContainsKey(_p.Index))
                continue;

            (_p as NormalPiece2).SetPieceColor(_oldColors[_p.Index]);
        }

        // Walks the board from row y 0 upward, one row every 0.015 s.
        for (int i = 0; i < puzzlePanel.StageData.RowCount; i++)
        {
            for (int j1 = 0; j1 < puzzlePanel.StageData.ColCount; j1++)
            {
                var _v = new Vector2(j1, i);
                // Only cells holding a plain normal piece after the shuffle are repainted, which
                // makes the NormalPiece2 cast hold. With 9 rows the reveal takes about 9 × 0.015 =
                // 0.135 s.
                if (_newColors.ContainsKey(_v))
                {
                    (piecePool.GetGrid(_v).GetPiece() as NormalPiece2).SetPieceColor(_newColors[_v]);
                }
            }
            yield return new WaitForSeconds(0.015f);
        }

        yield return null;

        onOver();
    }

    /// <summary>
    /// Maps board index to color for NormalPiece2 pieces of type Normal only. Nulls and special
    /// pieces are skipped, so they keep their own look through a shuffle.
    /// </summary>
    Dictionary<Vector2, PieceColor> GetColors(List<BasePiece2> pieces)
    {
        Dictionary<Vector2, PieceColor> _colors = new Dictionary<Vector2, PieceColor>();
        for (int i = 0; i < pieces.Count; i++)
        {
            var _p = pieces[i];
            if (_p == null) continue;
            if (!(_p is NormalPiece2)) continue;
            if (_p.PieceData.PieceType != PieceType.Normal) continue;
            _colors[_p.Index] = _p.PieceData.Color;
        }
        return _colors;
    }

    /// <summary>
    /// 要檢查是否有通關或失敗
    /// </summary>
    protected virtual IEnumerator CheckWinOrLose(BoolParameterDel onCheckOver)
    {
        // There are three outcomes. Cleared missions run one last-bonus step and report true. No
        // moves left, or too many shuffle loops, end the game as a loss and report true. Anything
        // else reports false.
        var _window = PuzzleUIManager.Instance.Main;
        if (_window.IsAllMissionComplete())
        {
            PuzzleUIManager.Instance.ForbidAllPlayerUIInput(true);
            EventManager.Instance.Sent<OnGamePauseEventArgs>(new OnGamePauseEventArgs(true));
            PuzzlePanel.IsInLastBonus = true;
            var _bombs = GetAllBomb();

            // The cut-in plays once per panel, and only if bombs or moves remain to cash in.
            if (!puzzlePanel.IsPlayedLastBounsEffect && (_bombs.Count > 0 || !_window.IsMoveCountZero()))
            {
                var _eb = EffectManager.Instance.PlayAndGet(EffectManager.Name.LastBounsCutin, Vector3.zero);
                Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_LastBonus);
                puzzlePanel.IsPlayedLastBounsEffect = true;
                yield return new WaitForSeconds(_eb.CallbackTime);
            }

            // Each pass does one last-bonus step in this order: a full skill gauge, then existing
            // bombs, then converting remaining moves to bombs. When nothing is left, the game ends
            // as a win.
            if (PuzzleUIManager.Instance.Main.IsSkillGaugeMax())
            {
                yield return PuzzleUIManager.Instance.Main.UseSkillByLastBouns();
                Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_LastBonus);
            }
            else if (_bombs.Count > 0)
            {
                yield return TriggerAllBomb(_bombs);
            }
            else if (!_window.IsMoveCountZero())
            {
                PuzzleUIManager.Instance.Main.BombEventView.IsStopStatistics = true;
                // The remaining move count at the win is recorded only the first time, while it is
                // still 0 or below.
                if (PuzzleDataManager.Instance.MoveCountWhenWin <= 0)
                    PuzzleDataManager.Instance.MoveCountWhenWin = _window.GetRemainingMoveCount();

                // The coin bag controller is created lazily and kept on the panel, so the bag is
                // shown only once.
                if (puzzlePanel.LBCoinEffectController == null)
                {
                    puzzlePanel.LBCoinEffectController = new LastBounsCoinEffectCtrl();
                    yield return puzzlePanel.LBCoinEffectController.ShowCoinBag();
                }
                // Started without waiting, so onCheckOver(true) follows at once while the
                // conversion runs on.
                puzzlePanel.StartCoroutine(ChangeMoveCountToLineBomb(_window));
            }
            else
            {
                if (puzzlePanel.LBCoinEffectController != null)
                    puzzlePanel.LBCoinEffectController.HideCoinBag();

                if (puzzlePanel.NowState != PuzzlePanel.State.PuzzleEnd)
                    puzzlePanel.ForceChangeState(PuzzlePanel.State.PuzzleEnd, new ToPuzzleEndParameter(true));
            }
            // Reporting true stops DelayCheck from searching for hints, so input stays closed.
            onCheckOver(true);
        }
        else if (_window.IsMoveCountZero() || PuzzleDataManager.Instance.IsFailedByLoopShuffle(piecePool.ShuffleLoopCount))
        {
            if (puzzlePanel.NowState != PuzzlePanel.State.PuzzleEnd)
                puzzlePanel.ForceChangeState(PuzzlePanel.State.PuzzleEnd, new ToPuzzleEndParameter(false));
            onCheckOver(true);
        }
        else
        {
            onCheckOver(false);
        }
    }

    /// <summary>
    /// 引爆所有的炸彈
    /// </summary>
    protected IEnumerator TriggerAllBomb(List<BasePiece2> bombs)
    {
        // The panel sits in Pause while the bombs go off, then moves to PieceDeleting to resolve
        // the board.
        puzzlePanel.ForceChangeState(PuzzlePanel.State.Pause);
        foreach (var _bp in bombs)
        {
            if (_bp == null)
                continue;

            // Only bombs that actually blast add the 0.05 s stagger. For example, 4 blasting bombs
            // wait 0.2 s plus Piece_Delete_Delay_Time.
            var _isBlast = piecePool.DeletePiece(_bp.Index, DamgeSource.Macthing);
            if (_isBlast)
            {
                yield return new WaitForSeconds(0.05f);
            }
        }
        yield return new WaitForSeconds(PuzzleBaseSetting.Values.Piece_Delete_Delay_Time);
        puzzlePanel.ForceChangeState(PuzzlePanel.State.PieceDeleting);
    }

    private IEnumerator ChangeMoveCountToLineBomb(PuzzleMainWindow window)
    {
        // At most 5 moves are converted per pass. With 8 moves left, 5 become bombs and 3 remain
        // for a later last-bonus pass.
        int _count = 5;
        while (!window.IsMoveCountZero() && _count > 0)
        {
            _count--;
            window.SubMoveCount(false, 1);
            ChangeOnePieceToBomb();
            yield return new WaitForSeconds(PuzzleBaseSetting.Values.LastBouns_ChangePiece_Time);
        }
        toPieceFalling = true;
    }

    /// <summary>
    /// 隨機把盤面上的棋子轉換爲炸彈
    /// </summary>
    private void ChangeOnePieceToBomb()
    {
        // Picks a random destroyable piece that is of type Normal and not already a bomb.
        var _p = piecePool.GetOneRandomCanDestroyPiece(true, (_bp) =>
        {
            if (_bp is BombPieceBase)
                return false;
            if (_bp.PieceType != PieceType.Normal)
                return false;

            return true;
        });

        if (_p != null)
        {
            var _index = _p.Index;
            var _color = _p.PieceData.Color;
            var _addPos = _p.transform.position;
            var _destroyRlst = piecePool.DeletePiece(_index, false, DamgeSource.Normal, true);
            // If the deletion fails, no bomb is placed at that index.
            if (_destroyRlst == false) return;

            // The piece is replaced by a cross bomb of the same color, flagged as a last-bonus
            // bomb.
            var _bp = piecePool.AddPiece(_index, new PieceData(PieceType.Bomb_Cross, _color),false);
            (_bp as BombPieceBase).IsLastBounsBomb = true;
        }
    }

    /// <summary>
    /// Scans every grid and lets PuzzlePanel.IsBomb decide what counts as a bomb.
    /// </summary>
    protected List<BasePiece2> GetAllBomb()
    {
        List<BasePiece2> _bs = new List<BasePiece2>();
        for(int i = 0;i< piecePool.Grids_Array.Length; i++)
        {
            var _p = piecePool.Grids_Array[i].GetPiece();
            if (PuzzlePanel.IsBomb(_p)) _bs.Add(_p);
        }
        return _bs;
    }

    private void ShowHit()
    {
        if (hitData != null)
        {
            hitEffect = EffectManager.Instance.PlayAndGet(EffectManager.Name.HitEffect, Vector3.zero) as HitEffect;
            // The hint highlights the three pieces of the found match, with Hit passed first.
            hitEffect.PlayHitEffect(new BasePiece2[3] { hitData.Hit, hitData.Second, hitData.First });
        }
    }

    /// <summary>
    /// Evaluated every frame: the last-minute flag selects the BGM.
    /// </summary>
    private void CheckChangeBGM()
    {
        if (PuzzleUIManager.Instance.Main.IsLastMinute())
            SoundManager.Instance.PlayBGM(BGM.Puzzle_LastMinute);
        else
            SoundManager.Instance.PlayBGM(BGM.Puzzle);
    }

    private void CheckChangeCatAni()
    {
        if (PuzzleUIManager.Instance.Main.IsLastMinute())
        {
            // The last-minute animation starts only if neither it nor Sad is playing. Leaving the
            // last minute returns to Idle only from the last-minute animation.
            if (!Live2DCharaManager.Instance.PlayingAniName.Equals(Live2DCharaManager.Ani_Cat_LastMinute) &&
                !Live2DCharaManager.Instance.PlayingAniName.Equals(Live2DCharaManager.Ani_Cat_Sad))
                Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_LastMinute);
        }
        else
        {
            if (Live2DCharaManager.Instance.PlayingAniName.Equals(Live2DCharaManager.Ani_Cat_LastMinute))
                Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_Idle);
        }
    }

    /// <summary>
    /// Opens at most one tutorial per entry: the first entry not yet done. Nothing opens if a
    /// tutorial window is already open or the tutorial check is off.
    /// </summary>
    private void TutorialCheck()
    {
        var _tutorialWindow = PuzzleUIManager.Instance.GetWindow<PuzzleTutorialWindow>();
        if (_tutorialWindow != null) return;
        if (!PuzzleManager.IsCheckTutorial()) return;

        var _list = puzzlePanel.GetPuzzleTutorialData(DataManager.Instance.MtPData.SelectedStageID);
        if (_list.Count == 0) return;

        foreach (var _data in _list)
        {
            if (_data.IsDown) continue;
            var _arg = new ToTutorialWindowArg(_data.id);
            // The entry is marked done only when its window closes, so an unclosed tutorial is
            // offered again.
            _arg.OnClose += () => { _data.IsDown = true; };
            if (_data.stage_id == PuzzleDataManager.ScoopTutorialStageID)
            {
                _arg.OnOpen += () => { PuzzleUIManager.Instance.Main.UnlockScoopBtn(); };
            }
            PuzzleUIManager.Instance.Open<PuzzleTutorialWindow>(_arg);
            if(_data.id == PuzzleDataManager.SkillTutorialMasterID)
            {
                // The skill tutorial fills the skill gauge to 100% so the skill can be tried at
                // once.
                PuzzleUIManager.Instance.Main.AddSkillGaugeByPercentage(1f);
            }
            break;
        }
    }
}

/// <summary>
/// Swipe data handed from WaitingInputState to the PieceExchange state.
/// </summary>
public class ToPieceExchangeParameter : PuzzleStateParameter
{
    public Vector2 SelectIndex;
    public Vector2 TargetIndex;

    public BasePiece2 SelectPiece;
    public BasePiece2 TargetPiece;

    public PuzzleInput.Dir InputDir;

    public bool IsCanExchange;
}
/// <summary>
/// Tells the PuzzleEnd state whether the puzzle was won.
/// </summary>
public class ToPuzzleEndParameter : PuzzleStateParameter
{
    public bool IsWin;
    public ToPuzzleEndParameter(bool isWin)
    {
        this.IsWin = isWin;
    }
}

/// <summary>
/// Sent on each entry. IsGameOver carries the IsAllMissionComplete result.
/// </summary>
public class OnEnterWaitingInputState : System.EventArgs
{
    public OnEnterWaitingInputState(bool isGameOver)
    {
        IsGameOver = isGameOver;
    }
    public bool IsGameOver { get; private set; }
}
