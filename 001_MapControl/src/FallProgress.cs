/*
 * Moves one piece down the board from one grid cell to another and lets the fall continue cell
 * after cell until the piece settles. The constructor plays the fall sound. StartFall stores the
 * indices and world positions, relinks the pool and may move the piece for a jump or warp effect.
 * FallUpdate is then driven with a 0–1 fraction to place the piece along the line between the two
 * positions. TryContinueFall restarts the fall from the reached cell when the pool reports room
 * below. OnFallOver snaps the piece onto its grid and returns it to the Normal state.
 */
using System;
using UnityEngine;

public class FallProgress
{
    private PiecePool piecePool;

    private Vector3 fallDir;    // 落下方向ベクトル（正規化済み）

    private PuzzlePanel puzzlePanel;

    public FallProgress(BasePiece2 p, PuzzlePanel _puzzlePanel)
    {
        Piece = p;
        puzzlePanel = _puzzlePanel;
        piecePool = _puzzlePanel.Pool;
        puzzlePanel.PSEPlayer.PlayPieceFallSE();
    }

    public BasePiece2 Piece
    {
        get; private set;
    }

    public Vector2 StartIndex
    {
        get; private set;
    }

    public Vector2 EndIndex
    {
        get; private set;
    }

    public Vector3 StartWorldPos
    {
        get; private set;
    }

    public Vector3 EndWorldPos
    {
        get; private set;
    }

    /// <summary>
    /// 落下処理を開始する
    /// </summary>
    /// <param name="startIndex"></param>
    /// <param name="endIndex"></param>
    /// <param name="startWorldPos"></param>
    /// <param name="endWorldPos"></param>
    public void StartFall(Vector2 startIndex, Vector2 endIndex, Vector3 startWorldPos, Vector3 endWorldPos)
    {
        // All four properties must be set before CheckJump, because it reads StartIndex, EndIndex
        // and both world positions to choose its effect.
        StartIndex = startIndex;
        EndIndex = endIndex;
        StartWorldPos = startWorldPos;
        EndWorldPos = endWorldPos;

        // After CheckJump the start position is re-read from the transform, so the fall begins
        // wherever the jump or warp effect placed the piece.
        Piece.SetPieceState(BasePiece2.State.Falling);

        // ジャンプ判定
        CheckJump();

        // 実際の開始座標
        StartWorldPos = Piece.transform.position;

        // グリッドのつながりを切る
        piecePool.PieceExchange(startIndex, endIndex);

        // もしも、上のグリッドにPieceがいたら（落下中の演出に入ることを通知する）
        Grid aboveGrid = piecePool.GetGrid(new Vector2(startIndex.x, startIndex.y + 1));
        // GetGrid gives null when the cell above the start lies outside the board, so that grid is
        // then not told about the fall.
        if (aboveGrid != null)
        {
            aboveGrid.OnBelowGridPieceFall();
        }

        Piece.OnStartFallEvent();

        // This is the unit vector from the adjusted start toward the end, taken after CheckJump
        // has possibly moved StartWorldPos.
        fallDir = (EndWorldPos - StartWorldPos).normalized;
    }

    /// <summary>
    /// 落下処理
    /// </summary>
    /// <param name="findFallPiece">落下できるピース探し</param>
    /// <param name="percentage">0.0 ~ 1.0 で繰り返す周期</param>
    public void FallUpdate(NoParameterDel findFallPiece, float percentage)
    {
        // A fraction of 0 gives StartWorldPos and 1 gives EndWorldPos, and the rotation is reset
        // to identity on every update.
        Vector3 pos = Vector3.Lerp(StartWorldPos, EndWorldPos, percentage);
        Piece.transform.SetPositionAndRotation(pos, Quaternion.identity);
    }

    /// <summary>
    /// 連鎖して落下処理ができるか
    /// </summary>
    /// <returns>True: 連鎖可能 / False: 連鎖不可</returns>
    public bool TryContinueFall()
    {
        Vector2 newEndIndex;
        // IsCanFall reports through newEndIndex the lowest cell the piece can now reach.
        if (piecePool.IsCanFall(Piece, out newEndIndex))
        {
            // もしも盤面がまったく動いてない場合 → もう置き換えられたんで、何もしなくていい
            if (EndIndex == newEndIndex)
            {
                return false;
            }

            // The chained fall starts at the previous end cell and world position, so StartFall
            // repeats the jump check and the pool exchange for the new segment. The fall sound is
            // not replayed, since only the constructor plays it.
            StartFall(EndIndex,
                    newEndIndex,
                    EndWorldPos,
                    piecePool.GetGrid(newEndIndex).transform.position);

            return true;
        }

        return false;
    }

    /// <summary>
    /// 落下処理が(連鎖含めて)終わる時に
    /// </summary>
    public void OnFallOver()
    {
        Piece.transform.up = Vector2.up;
        // This sets the planned end position first. If a grid exists at the piece's current Index,
        // the next step overrides it with that grid's exact position.
        Piece.transform.position = EndWorldPos;

        // 最終的なズレを直す(落下終了待機じゃ間に合わない時のため)
        var endGrid = piecePool.GetGrid(Piece.Index);
        if (endGrid != null)
        {
            Piece.transform.position = endGrid.transform.position;
        }

        // The Normal state is restored only here, so a piece stays Falling across every chained
        // segment.
        Piece.SetPieceState(BasePiece2.State.Normal);
        Piece.PlayAni(PieceAniControl.Ani.Default);

        puzzlePanel.PSEPlayer.PlayPieceFallOverSE();
    }

    /*-------------------------------------------------
     * 落下時の演出
     * */
    private void CheckJump()
    {
        // upPos is the original start and downPos is one cell (0.56 units) below it. These two
        // points feed the falling effect.
        Vector3 upPos = StartWorldPos;
        Vector3 downPos = StartWorldPos - Vector3.up * PuzzlePanel.PieceUnitSize.y;

        // ワープゾーンを通る場合
        if (piecePool.WarpManager.IsWarpInGrid(StartIndex + new Vector2(0, -1)))
        {
            // 座標設定
            StartWorldPos = EndWorldPos + Vector3.up * PuzzlePanel.PieceUnitSize.y;
            Piece.transform.position = StartWorldPos;

            // 落下演出再生
            EffectManager.Instance.PlayPieceFallingEffect(Piece.gameObject, upPos, downPos);
            // ワープ演出再生
            piecePool.WarpManager.PlayWarpEffect(StartIndex + new Vector2(0, -1));
        }
        else if (StartIndex.y - 1 != EndIndex.y)
        {
            // The piece skips ahead to the midpoint when the fall spans more than one row, for
            // example from start row 5 to end row 2. A one-row fall from 5 to 4 leaves the piece
            // where it is.
            Piece.transform.position = (StartWorldPos + EndWorldPos) * 0.5f;
            EffectManager.Instance.PlayPieceFallingEffect(Piece.gameObject, upPos, downPos);
        }
    }
}
