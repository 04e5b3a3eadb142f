/*
 * Panel state that removes matched pieces, turns bomb-producing matches into new bombs, then waits
 * before handing control to PieceFalling. Enter deletes the pieces of every match in the
 * ToPieceDeletingParameter. A match with a bomb match is routed to CreateBomb, which deletes
 * without per-piece effects and adds a bomb at the match's start piece. Update runs the delay down
 * only while no piece is still deleting, and GetNextState switches to PieceFalling once it passes
 * zero. Quit releases the new bombs to the Normal state and closes any tutorial window.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PieceDeletingState : PuzzlePanelBaseState
{
    // ピース消去遅延時間
    private float _delayTime;

    // 新しくできたバクダン
    private List<BasePiece2> newBombs = new List<BasePiece2>();

    public PieceDeletingState(PuzzlePanel puzzlePanel)
        : base(PuzzlePanel.State.PieceDeleting, puzzlePanel)
    {
    }
#region method
    /// <summary>
    /// 最初に
    /// </summary>
    /// <param name="para"></param>
    public override void Enter(PuzzleStateParameter para)
    {
        // When the parameter is missing or of another type, _delayTime stays at its default 0. The
        // first Update with no deleting pieces then makes it negative, and the panel moves
        // straight on to PieceFalling.
        if (para == null || !(para is ToPieceDeletingParameter))
        {
            return;
        }

        _delayTime = PuzzleBaseSetting.Values.Piece_Delete_Delay_Time;

        ToPieceDeletingParameter param = para as ToPieceDeletingParameter;
        foreach (MatchingData md in param.MatchingDatas)
        {
            var list = md.GetDeletePieces();
            if (md.IsHadAnyBombMatch())
            {
                CreateBomb(md);
            }
            else
            {
                foreach (var bp in list)
                {
                    if (bp != null)
                    {
                        DeletePiece(bp.Index, true);
                    }
                }
            }
        }
    }


    /// <summary>
    /// 毎フレーム更新
    /// </summary>
    public override void Update()
    {
        // ピースの削除、依然削除中のピースを検索
        if (!piecePool.IsHadAnyPieceInDeletingState())
        {
            // The countdown only runs while no piece is still deleting. With a delay of 0.3 and
            // deletions ending at 0.5 s, falling starts at about 0.8 s.
            _delayTime -= Time.deltaTime;
        }
        else
        {
            // Any piece still deleting puts the full delay back, so the wait always counts from
            // the last deletion.
            _delayTime = PuzzleBaseSetting.Values.Piece_Delete_Delay_Time;
        }
    }


    /// <summary>
    /// ステート終わる前
    /// </summary>
    public override void Quit()
    {
        foreach (BasePiece2 p in newBombs)
        {
            p.SetPieceState(BasePiece2.State.Normal);
        }
        
        // チュートリアル中ならチュートリアルウィンドウを閉じる
        TutorialCheck();
    }

    /// <summary>
    /// 次のステートは
    /// </summary>
    /// <param name="para"></param>
    /// <returns></returns>
    public override PuzzlePanel.State GetNextState(out PuzzleStateParameter para)
    {
        para = null;
        // The test is strictly less than zero, so a timer that has reached exactly 0 waits one
        // more frame.
        if (_delayTime < 0)
        {
            return PuzzlePanel.State.PieceFalling;
        }

        return State;
    }

    /// <summary>
    /// 爆弾生成
    /// </summary>
    /// <param name="md"></param>
    private void CreateBomb(MatchingData md)
    {
        // The cell and colour are read before the deletions below, so the bomb takes the start
        // piece's place and colour.
        Vector2 createIndex = md.MatchStartPiece.Index; // これで爆弾を作る
        PieceColor createColor = md.MatchStartPiece.PieceData.Color;

        // 爆弾生成演出
        BombGenerateEffect bombGenerateEffect = EffectManager.Instance.PlayAndGet(EffectManager.Name.BombGenerate, Vector3.zero) as BombGenerateEffect;
        bombGenerateEffect.StartGenerateEffect(md.MatchStartPiece.transform.position, md.GetDeletePieces());

        ////  Piece削除
        foreach (var bp in md.GetDeletePieces())
        {
            if (bp != null)
            {
                // Individual delete effects are suppressed here because the bomb-generate effect
                // already covers these pieces.
                DeletePiece(bp.Index, false);
            }
        }

        BasePiece2 createBP = null;

        PieceType createBombType = md.GetCreateBombType();
        PieceData d = new PieceData(md.GetCreateBombType(), createColor);
        // When AddPiece returns null, no bomb is tracked and Quit has nothing to release for this
        // match.
        createBP = piecePool.AddPiece(createIndex, d, false);

        if (createBP != null)
        {
            // CannotDeleting keeps the fresh bomb from being removed until Quit sets it to Normal.
            createBP.SetPieceState(BasePiece2.State.CannotDeleting);
            newBombs.Add(createBP);
        }
    }

    /// <summary>
    /// Pieceを消す
    /// </summary>
    /// <param name="index"></param>
    private void DeletePiece(Vector2 index, bool isPlayDeleteEffect)
    {
        // Every deletion in this state is reported with the Macthing damage source.
        puzzlePanel.Pool.DeletePiece(index, isPlayDeleteEffect, DamgeSource.Macthing);
    }
    
    /// <summary>
    /// チュートリアルチェック
    /// チュートリアル中ならチュートリアルウィンドウを閉じる
    /// </summary>
    private void TutorialCheck()
    {
        // Outside a tutorial check, the window lookup is skipped entirely.
        if (!PuzzleManager.IsCheckTutorial())
        {
            return;
        }

        PuzzleTutorialWindow puzzleTutorialWindow = PuzzleUIManager.Instance.GetWindow<PuzzleTutorialWindow>();
        if (puzzleTutorialWindow != null)
        {
            puzzleTutorialWindow.CloseWindow();
        }
    }
    #endregion
}
