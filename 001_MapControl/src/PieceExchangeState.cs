/*
 * Carries out a player's swap of two neighbouring pieces as one puzzle-panel state. Enter either
 * plays a bump animation when the swap is refused, or starts a countdown that slides both pieces
 * toward each other. The countdown's update and end callbacks share the saved start positions and
 * the nowStep field. When the slide ends, the pool swaps the pieces and looks for matches: found
 * matches leave the state with a matching parameter, otherwise a second countdown slides the
 * pieces back and undoes the pool swap. GetNextState reads nowStep to pick WaitingInput,
 * PieceMatching or staying put.
 */
using System.Collections.Generic;
using UnityEngine;

public class PieceExchangeState : PuzzlePanelBaseState
{
    /// <summary>
    /// Progress of the swap. GetNextState and both countdown callbacks branch on it, and steps with
    /// no branch keep the state running.
    /// </summary>
    private enum Step
    {
        PlayNoMoveAni,
        NoMoveAniEnd,

        PieceExchange,
        FindedMatching,
        PieceExchangeBack,
        ExchangeBackOver
    }

    private ToPieceExchangeParameter pePara;
    /// <summary>
    /// Built only when the forward swap finds matches, and handed on to PieceMatching.
    /// </summary>
    private ToPieceMatchingParameter toPMPara;
    private Countdown _pieceExchangeTimer;
    /// <summary>
    /// Captured before the first slide. Both slides interpolate between these two positions, so the
    /// way back ends exactly where the pieces started.
    /// </summary>
    private Vector3 selectPiece_WorldPos;
    private Vector3 targetPiece_WorldPos;

    private Step nowStep = Step.PieceExchange;

    public PieceExchangeState(PuzzlePanel puzzlePanel) : base(PuzzlePanel.State.PieceExchange, puzzlePanel)
    {

    }

    public override void Enter(PuzzleStateParameter para)
    {
        pePara = para as ToPieceExchangeParameter;
        // An allowed swap starts the timed slide; a refused one only animates the selected piece.
        if (pePara.IsCanExchange)
            ExchangePiece();
        else
            this.PlayPieceNoMoveAni();
        
    }

    public override void Update()
    {
       // The countdown drives both slides. It stays null on the refused-swap path, so nothing is
       // updated here then.
       if(_pieceExchangeTimer!=null)_pieceExchangeTimer.Update();
    }

    public override void Quit()
    {
        // Only the swap path changed both pieces' animations, so only then are both reset to
        // Default.
        if (pePara.IsCanExchange)
        {
            pePara.SelectPiece.PlayAni(PieceAniControl.Ani.Default);
            pePara.TargetPiece.PlayAni(PieceAniControl.Ani.Default);
        }
    }

    public override PuzzlePanel.State GetNextState(out PuzzleStateParameter para)
    {
        para = null;
        // A refused swap already sets NoMoveAniEnd inside Enter, so it returns to WaitingInput on
        // the first check. A failed swap returns once the slide back is over.
        if(nowStep == Step.NoMoveAniEnd||nowStep == Step.ExchangeBackOver) return PuzzlePanel.State.WaitingInput;
        else if(nowStep == Step.FindedMatching)
        {
            para = toPMPara;
            return PuzzlePanel.State.PieceMatching;
        }

           
        // PieceExchange and PieceExchangeBack keep the state while a slide runs.
        return State;
    }

    /// <summary>
    /// 依是否會做消除來是播放交換動畫還是
    /// 播放交換但是失敗變的動畫
    /// </summary>
    private void PlayPieceExchangeAni()
    {
        var animation = PieceAniControl.Ani.MoveVertical;
        
        // Up or Down input picks the vertical animations and Left or Right the horizontal ones.
        // The return variants are used while sliding back.
        if(nowStep == Step.PieceExchange)
        {
            if (pePara.InputDir == PuzzleInput.Dir.Up || pePara.InputDir == PuzzleInput.Dir.Down)
                animation = PieceAniControl.Ani.MoveVertical;
            else
                animation = PieceAniControl.Ani.MoveHorizontal;
            SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlaySE(SE.PieceExchange);
        }
        else if(nowStep ==Step.PieceExchangeBack)
        {
            if (pePara.InputDir == PuzzleInput.Dir.Up || pePara.InputDir == PuzzleInput.Dir.Down)
                animation = PieceAniControl.Ani.MoveVertical_Return;
            else
                animation = PieceAniControl.Ani.MoveHorizontal_Return;
            // The failure sound is skipped when either piece is a colour bomb.
            if (!IsColorBomb())
            {
                SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlaySE(SE.PieceExchangeFailure);
            }
        }
            
        pePara.SelectPiece.PlayAni(animation);
        pePara.TargetPiece.PlayAni(animation);

        // Only the two forward move animations produce an effect, so the slide back plays none.
        this.PlayExchangeEffect(animation);
    }
    /// <summary>
    /// 播放移動不動的動畫
    /// </summary>
    private void PlayPieceNoMoveAni()
    {
        nowStep = Step.PlayNoMoveAni;
        // Only the selected piece moves. Any direction other than Up, Down or Left is treated as
        // Right.
        if (pePara.InputDir == PuzzleInput.Dir.Up)
            pePara.SelectPiece.PlayAni(PieceAniControl.Ani.CannotMove_Up);
        else if (pePara.InputDir == PuzzleInput.Dir.Down)
            pePara.SelectPiece.PlayAni(PieceAniControl.Ani.CannotMove_Down);
        else if (pePara.InputDir == PuzzleInput.Dir.Left)
            pePara.SelectPiece.PlayAni(PieceAniControl.Ani.CannotMove_Left);
        else
            pePara.SelectPiece.PlayAni(PieceAniControl.Ani.CannotMove_Right);

        nowStep = Step.NoMoveAniEnd;
        SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlaySE(SE.PieceExchange);
    }

    #region 交換部分 - 只做真正的交換, 判斷邏輯另外寫

    private void ExchangePiece()
    {
        // Each tick reports its progress to PieceExchangeTimerUpdate and its end to
        // PieceExchangeTimerEnd. The same callbacks serve the slide back.
        _pieceExchangeTimer = new Countdown(PuzzleBaseSetting.Values.Exchange_Piece_Time
            , () => PieceExchangeTimerEnd(), (timePerc) => PieceExchangeTimerUpdate(timePerc));
        _pieceExchangeTimer.Start(true);

        // Taken before the slide starts, because the update callback overwrites these transforms
        // on every tick.
        selectPiece_WorldPos = pePara.SelectPiece.transform.position;
        targetPiece_WorldPos = pePara.TargetPiece.transform.position;

        nowStep = Step.PieceExchange;
        PlayPieceExchangeAni();
    }

    private void PieceExchangeTimerUpdate(float timePerc)
    {
        // Going forward, each piece moves from its own start toward the other's, so at timePerc
        // 0.5 both sit at the midpoint. Going back, the same two paths run in reverse.
        if (nowStep == Step.PieceExchange)
        {
            pePara.SelectPiece.transform.position = Vector3.Lerp(
        selectPiece_WorldPos, targetPiece_WorldPos, timePerc);
            pePara.TargetPiece.transform.position = Vector3.Lerp(
                targetPiece_WorldPos, selectPiece_WorldPos, timePerc);
        }
        else if(nowStep == Step.PieceExchangeBack)
        {
            pePara.SelectPiece.transform.position = Vector3.Lerp(
        targetPiece_WorldPos, selectPiece_WorldPos, timePerc);
            pePara.TargetPiece.transform.position = Vector3.Lerp(
                selectPiece_WorldPos, targetPiece_WorldPos, timePerc);
        }
    }



    private void PieceExchangeTimerEnd()
    {
        if (nowStep == Step.PieceExchange)
        {
            // The pool swap happens only after the forward slide finishes, so matching runs on the
            // swapped layout.
            puzzlePanel.Pool.PieceExchange(pePara.SelectIndex, pePara.TargetIndex);

            /*~~Check Can Empty ~~~~*/
            MatchingFinder findMatch = new MatchingFinder(puzzlePanel.Pool);
            // Only matches through the two swapped pieces are searched, not the whole board.
            List<MatchingData> matchingDatas = findMatch.GetMatching(new Vector2[] { pePara.SelectPiece.Index, pePara.TargetPiece.Index });


            if (matchingDatas.Count > 0)
            {
                toPMPara = new ToPieceMatchingParameter() { MatchingDatas = matchingDatas };
                nowStep = Step.FindedMatching;
            }
            else
            {
                // With the tester's free-replace flag, an unmatched swap is kept and the state
                // returns to WaitingInput without sliding back. The exchange events fire here
                // because the return skips the calls below.
                if (PuzzleTester.Instance.IsFreeReplace){
                    nowStep = Step.NoMoveAniEnd;
                    pePara.SelectPiece.OnExchangeEvent(pePara.TargetPiece);
                    pePara.TargetPiece.OnExchangeEvent(pePara.SelectPiece);
                    return;
                }

                // A new countdown replaces the finished one and runs the slide back with the same
                // duration.
                _pieceExchangeTimer = new Countdown(PuzzleBaseSetting.Values.Exchange_Piece_Time
                    , () => PieceExchangeTimerEnd(), (timePerc) => PieceExchangeTimerUpdate(timePerc));
                _pieceExchangeTimer.Start(true);

                nowStep = Step.PieceExchangeBack;
                PlayPieceExchangeAni();
            }

            // Runs both for a matching swap and for a swap that is about to slide back.
            pePara.SelectPiece.OnExchangeEvent(pePara.TargetPiece);
            pePara.TargetPiece.OnExchangeEvent(pePara.SelectPiece);

            // The move count drops when matches were found, or when the panel's current state is
            // no longer PieceExchange.
            if (matchingDatas.Count > 0 || puzzlePanel.NowState != PuzzlePanel.State.PieceExchange)
            {
                PuzzleUIManager.Instance.Main.SubMoveCount(true);
            }
        }
        else if(nowStep == Step.PieceExchangeBack)
        {
            // Reverses the earlier pool swap so the board data agrees with the pieces' restored
            // positions.
            puzzlePanel.Pool.PieceExchange(pePara.TargetIndex, pePara.SelectIndex);
            nowStep = Step.ExchangeBackOver;
        }
    }

    /// <summary>
    /// 播放交換時的特效, 因為還沒有交換的動畫
    /// 先用撕裂的特效表示
    /// </summary>
    /// <param name="ani"></param>
    private void PlayExchangeEffect(PieceAniControl.Ani ani)
    {
        Vector3 EffectPos = Vector3.zero;
        if(ani == PieceAniControl.Ani.MoveVertical)
        {
            EffectPos = pePara.SelectPiece.WorldPos;

            // The effect goes on the higher piece and is then moved down half a piece height, onto
            // the shared edge. For example, select at y 2, target at y 3 and unit 1 give y 2.5.
            if (pePara.SelectPiece.WorldPos.y < pePara.TargetPiece.WorldPos.y)
                EffectPos = pePara.TargetPiece.WorldPos;

            EffectPos.y -= PuzzlePanel.PieceUnitSize.y * 0.5f;
            EffectManager.Instance.Play(EffectManager.Name.PieceMove_Ver, EffectPos);
        }
        else if(ani == PieceAniControl.Ani.MoveHorizontal)
        {
            EffectPos = pePara.SelectPiece.WorldPos;

            // Same rule on x: the effect goes on the piece further right, shifted left by half a
            // piece width.
            if (pePara.SelectPiece.WorldPos.x < pePara.TargetPiece.WorldPos.x)
                EffectPos = pePara.TargetPiece.WorldPos;
            EffectPos.x -= PuzzlePanel.PieceUnitSize.x * 0.5f;
            EffectManager.Instance.Play(EffectManager.Name.PieceMove_Hor, EffectPos);
        }
    }

    /// <summary>
    /// 是否為彩球參與此次交換
    /// </summary>
    /// <returns></returns>
    private bool IsColorBomb()
    {
        if (pePara == null) return false;

        // A null piece is skipped instead of read, and the method returns false when neither piece
        // is a Bomb_Color.
        if (pePara.SelectPiece != null && pePara.SelectPiece.PieceData.PieceType == PieceType.Bomb_Color)
            return true;
        if (pePara.TargetPiece != null && pePara.TargetPiece.PieceData.PieceType == PieceType.Bomb_Color)
            return true;

        return false;
    }
    #endregion
}
