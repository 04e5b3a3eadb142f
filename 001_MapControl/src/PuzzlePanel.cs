/*
 * Board controller that owns the piece pool, input, stage data and sound players, and drives play
 * through a state machine of PuzzlePanelBaseState objects. Init must run first: it sets the static
 * board size, builds input and the pool from the child panels, and enters PuzzleStart. PanelUpdate
 * ticks the current state, asks it for the next one and, on a change, quits the old state and
 * enters a freshly built one with the handed-over parameter. Pause, continue, revive and time-over
 * go through ForceChangeState instead. Static helpers turn grid indices into local positions and
 * classify pieces.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzlePanel : MonoBehaviour
{
    public enum State
    {
        WaitingInput,
        PieceExchange,
        PieceMatching,
        PieceDeleting,
        PieceFalling,
        Pause,
        PuzzleStart,
        PuzzleEnd,
        None
    }

    /// <summary>
    /// This is the size of one cell in world units, shared by board sizing, index-to-position
    /// conversion and fall offsets.
    /// </summary>
    public static readonly Vector2 PieceUnitSize = new Vector2(0.56f, 0.56f);

    // ラストボーナスに入っているかのフラグ
    public static bool IsInLastBonus = false;

    public Transform touchMark;

    private PuzzlePanelBaseState nowState;

    public bool IsPlayedLastBounsEffect = false;  // ラストボーナスの演出再生したかのフラグ

    public LastBounsCoinEffectCtrl LBCoinEffectController;

    /// <summary>
    /// 盤面全体の大きさ
    /// </summary>
    public static Vector2 PanelWorldSize
    {
        // This is static and is only valid after Init, and IndexToLocalPos depends on it.
        get; private set;
    }

    /// <summary>
    /// パネル全体のステートを返す
    /// </summary>
    public State NowState
    {
        get
        {
            // NowState reports None until Init has entered the first state.
            if (nowState == null)
            {
                return State.None;
            }

            return nowState.State;
        }
    }

    /// <summary>
    /// 入力器
    /// </summary>
    public PuzzleInput Input
    {
        get;
        private set;
    }

    public PuzzleStageData StageData
    {
        get; private set;
    }

    public PiecePool Pool
    {
        get; private set;
    }

    /// <summary>
    /// 入力可能なステートにいるかの確認
    /// True: 入力可能なステートにいる
    /// False: 入力できないステート
    /// </summary>
    public bool IsCanInput
    {
        get
        {
            // Only a WaitingInput state is asked for IsCanInput. The cast relies on GetState
            // building a WaitingInputState for that value.
            if (nowState == null || nowState.State != State.WaitingInput)
            {
                return false;
            }

            return ((WaitingInputState)nowState).IsCanInput;
        }
    }

    /// <summary>
    /// コンボボイス再生機能
    /// </summary>
    public ComboSEPlayer CSEPlayer
    { get; private set; }

    /// <summary>
    /// ピースSE再生機能
    /// </summary>
    public PieceSEPlayer PSEPlayer
    {
        get; private set;
    }

    #region method
    public void Init(Camera puzzleCamera, PuzzleStageData data)
    {
        IsInLastBonus = false;
        StageData = data;

        // For example, 7 columns by 9 rows gives 3.92 by 5.04 world units.
        PanelWorldSize = new Vector2(data.ColCount * PieceUnitSize.x, data.RowCount * PieceUnitSize.y);

        Input = new PuzzleInput();
        Input.Init(puzzleCamera, transform, touchMark, data);

        // The panel needs children named "PiecePanel" and "BGPanel", which become the parents
        // handed to the pool.
        Transform piecePanel = Helper.FindChild(this, "PiecePanel").transform;
        Transform bgPanel = Helper.FindChild(this, "BGPanel").transform;

        Pool = new PiecePool(piecePanel, bgPanel, this);

        // The start state is entered with a null parameter before the sound players below are
        // created.
        nowState = GetState(State.PuzzleStart);
        nowState.Enter(null);

        // The listener is added on every Init and is never removed in this class; EventManager keeps
        // a handler once, so calling Init twice still registers OnTimeOverEvent once.
        EventManager.Instance.AddListener<OnTimeOverEventArgs>(OnTimeOverEvent);

        CSEPlayer = new ComboSEPlayer();
        PSEPlayer = new PieceSEPlayer();
    }

    /// <summary>
    /// パネルの動き
    /// </summary>
    public void PanelUpdate()
    {
        nowState.Update();
        PuzzleStateParameter para;
        // GetNextState returning the current state means no transition happens. Any other value
        // builds a brand-new state object, so no state fields survive a transition.
        State state = nowState.GetNextState(out para);
        // ステートの変更があれば
        if (state != nowState.State)
        {
            // 前のステートを終わらせる
            nowState.Quit();

            nowState = GetState(state);
            // 新しいステートに引数をいれる
            nowState.Enter(para);
        }

        if (CSEPlayer != null)
        {
            CSEPlayer.Update();
        }
    }

    public void PauseGameState()
    {
        ForceChangeState(State.Pause);
    }
    public void ContinueGameState()
    {
        // When the panel is already falling, it is not restarted, because doing so would Quit that
        // state and re-Enter a fresh one.
        if (NowState != State.PieceFalling)
        {
            ForceChangeState(State.PieceFalling);
        }
    }
    /// <summary>
    /// Even when newState equals the current state, the old instance is quit and a new one is
    /// entered. OnTimeOverEvent uses this to restart WaitingInput.
    /// </summary>
    public void ForceChangeState(State newState, PuzzleStateParameter para = null)
    {
        if (nowState != null)
        {
            nowState.Quit();
        }

        nowState = GetState(newState);
        nowState.Enter(para);
    }

    /// <summary>
    /// プレイヤー復活の時にPanelの状態調整
    /// </summary>
    public void PlayerContinue()
    {
        LimitView limitView = PuzzleUIManager.Instance.Main.GetLimitView();
        // The limit is raised by the continue amount before play resumes through PieceFalling and
        // the unpause event is sent.
        limitView.Add(DataManager.Instance.MapToPuzzleData.ContinueAddValue);

        // 操作を再開にして始める
        ForceChangeState(State.PieceFalling);
        EventManager.Instance.Sent(new OnGamePauseEventArgs(false));
    }

    /// <summary>
    /// パズル画面の破棄
    /// </summary>
    public void Destroy()
    {
        // Pool is null before Init, so Destroy is then a no-op.
        if (Pool != null)
        {
            Pool.ClearAll();
        }
    }

    /// <summary>
    /// This gives the centre of a cell relative to a board centred on the origin. With 7 columns,
    /// the half-width is 1.96, so index 0 gives 0 − 1.96 + 0.28 = −1.68 and index 6 gives 1.68.
    /// </summary>
    public static Vector3 IndexToLocalPos(Vector2 index)
    {
        Vector3 pos = new Vector3(index.x * PieceUnitSize.x, index.y * PieceUnitSize.y, 0);

        pos.x -= PanelWorldSize.x / 2;
        pos.y -= PanelWorldSize.y / 2;

        pos.x += PieceUnitSize.x / 2;
        pos.y += PieceUnitSize.y / 2;

        return pos;
    }

    /// <summary>
    /// A piece counts as a bomb only in the Normal state and only for one of the six listed bomb
    /// types. Falling or deleting bombs return false.
    /// </summary>
    public static bool IsBomb(BasePiece2 bp)
    {
        if (bp == null)
        {
            return false;
        }

        if (bp.NowState != BasePiece2.State.Normal)
        {
            return false;
        }

        if (bp.PieceType == PieceType.Bomb_Color
            || bp.PieceType == PieceType.Bomb_Stripe
            || bp.PieceType == PieceType.Bomb_Border
            || bp.PieceType == PieceType.Bomb_Wrapping
            || bp.PieceType == PieceType.Bomb_Cross
            || bp.PieceType == PieceType.Bomb_SmallCross)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// This matches a Normal-state piece that is either a plain piece or a bomb.
    /// </summary>
    public static bool IsBombAndNormalPiece(BasePiece2 bp)
    {
        if (bp == null)
        {
            return false;
        }

        if (bp.NowState != BasePiece2.State.Normal)
        {
            return false;
        }


        if (bp.PieceType == PieceType.Normal)
        {
            return true;
        }

        return IsBomb(bp);
    }

    /// <summary>
    /// Unlike the two checks above, this one ignores the piece state and checks only the type.
    /// </summary>
    public static bool IsNormalPiece(BasePiece2 bp)
    {
        if (bp == null)
        {
            return false;
        }

        if (bp.PieceType == PieceType.Normal)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Whether a piece can be destroyed is decided entirely by the piece's IsCanDamage for the
    /// given damage source.
    /// </summary>
    public static bool IsCanDestroy(BasePiece2 bp, DamgeSource ds)
    {
        if (bp == null)
        {
            return false;
        }

        if (bp.IsCanDamage(ds))
        {
            return true;
        }

        return false;
    }

    public T GetNowState<T>() where T : PuzzlePanelBaseState
    {
        // An explicit cast, so asking for the wrong state type throws InvalidCastException.
        return (T)nowState;
    }

    private PuzzlePanelBaseState GetState(State state)
    {
        switch (state)
        {
            case State.WaitingInput:
                return new WaitingInputState(this);
            case State.PieceExchange:
                return new PieceExchangeState(this);
            case State.PieceMatching:
                return new PieceMatchingState(this);
            case State.PieceDeleting:
                return new PieceDeletingState(this);
            case State.PieceFalling:
                return new PieceFallingState(this);
            case State.Pause:
                return new PuzzlePauseState(this);
            case State.PuzzleStart:
                return new PuzzleStartState(this);
            case State.PuzzleEnd:
                return new PuzzleEndState(this);
        }

        // This is reached for State.None and any value not listed above.
        return null;
    }

    private void OnTimeOverEvent(OnTimeOverEventArgs e)
    {
        // Time-over only acts during WaitingInput, restarting that state with a fresh instance.
        if (NowState == State.WaitingInput)
        {
            ForceChangeState(State.WaitingInput);
        }
    }

    public List<TutorialTextMaster> GetPuzzleTutorialData(int stageID)
    {
        List<TutorialTextMaster> textMasters = new List<TutorialTextMaster>();

        List<TutorialTextMaster> TutorialDatas = DataManager.Instance.GetDataList<TutorialTextMaster>();
        // Entries are kept in the master list's order. An unknown stage ID gives an empty list.
        foreach (TutorialTextMaster data in TutorialDatas)
        {
            if (data.stage_id == stageID)
            {
                textMasters.Add(data);
            }
        }

        return textMasters;
    }
    #endregion
}
