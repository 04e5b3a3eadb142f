/*
 * Drops pieces into empty cells, batching concurrent drops into fall groups that are each updated
 * in one loop. This regrouping runs on Enter and again whenever any group reports it is over.
 * Groups that are over and cannot continue are deleted, newly movable pieces are found, and each
 * piece is offered to the existing groups before the leftovers form one new group. The state ends
 * when no group remains.
 */
using System.Collections.Generic;
using UnityEngine;

public class PieceFallingState : PuzzlePanelBaseState
{
    //一或多個方塊掉落時, 卻發生掉落軌跡交錯的情況, 為了避免此責打題, 所以使用掉落群組

    List<FallGroup> fallGroup = new List<FallGroup>();

    public PieceFallingState(PuzzlePanel puzzlePanel) : base(PuzzlePanel.State.PieceFalling, puzzlePanel)
    {

    }

    public override void Enter(PuzzleStateParameter para)
    {
        CheckPieceFallAndCreateFallGroup();
    }

    private void CheckPieceFallAndCreateFallGroup()
    {
        // A finished group first gets a chance to continue and is deleted only if it is still
        // over. Decrementing _gi after RemoveAt keeps the next group from being skipped.
        for (int _gi = 0; _gi < fallGroup.Count; _gi++)
        {
            
            if (fallGroup[_gi].IsOver)
            {
                fallGroup[_gi].TryContinueFall();
                if (fallGroup[_gi].IsOver)
                {
                    

                    fallGroup[_gi].OnDeleteGroup();
                    fallGroup.RemoveAt(_gi);
                    _gi--;
                }
            }
        }

        List<FallProgress> currentFall = this.FindFallPiece();

        //要加入掉落群組的掉落方塊
        if (currentFall.Count > 0)
        {
            for (int _c = 0; _c < currentFall.Count; _c++)
            {
                for (int _gi = 0; _gi < fallGroup.Count; _gi++)
                {
                    // A piece joins the first group that accepts it, and the index steps back
                    // after removal as in the loop above.
                    if (fallGroup[_gi].PutinGroup(currentFall[_c]))
                    {
                        //掉落方塊加群組成功後, 就要從current Fall 中移除.
                        currentFall.RemoveAt(_c);
                        _c--;
                        break;
                    }
                }
            }
        }

        // All pieces that no existing group took share a single new group.
        if (currentFall.Count > 0)
        {
            fallGroup.Add(new FallGroup(currentFall));
        }
    }

    /// <summary>
    /// 所有群組落方塊掉落完成後 => 進入下一個狀態
    /// </summary>
    public override void Update()
    {
        bool isAnyGroupOver = false;
        for (int _gi = 0; _gi < fallGroup.Count; _gi++)
        {
            fallGroup[_gi].Update();
            if (fallGroup[_gi].IsOver)
            {
                isAnyGroupOver = true;
            }
        }
        // Regrouping waits until at least one group is over, so a frame in which every group is
        // still moving does no scanning.
        if (isAnyGroupOver)
        {
            CheckPieceFallAndCreateFallGroup();
        }
    }

    public override void Quit()
    {

    }

    public override PuzzlePanel.State GetNextState(out PuzzleStateParameter para)
    {
        para = null;
        if (fallGroup.Count == 0)
        {
            // The empty parameter makes PieceMatchingState scan the whole board, since it checks
            // only the MatchingDatas count.
            para = new ToPieceMatchingParameter();
            return PuzzlePanel.State.PieceMatching;
        }
        else
            return State;
    }
    //開始掉落的方塊: 中間格被清空, 中間格上方的方塊緩緩落下 
    private List<FallProgress> FindFallPiece()
    {
        List<FallProgress> piece = new List<FallProgress>();

        //確保若範圍內有空格，就產生重新開始.
        piecePool.CheckAndCreatePieceFromBornPointGrid();

        for (int i = 0; i < piecePool.Grids_Array.Length; i++)
        {
            Grid grid = piecePool.Grids_Array[i];
            // Empty cells, pieces marked unable to fall and pieces already falling are skipped.
            // IsCanFall supplies the destination index.
            if (grid.IsHadPiece == false || grid.GetPiece().IsCanFall == false) continue;

            BasePiece2 bp = grid.GetPiece();

            Vector2 fallToIndex;
            if (bp.NowState != BasePiece2.State.Falling
                && piecePool.IsCanFall(bp, out fallToIndex))
            {
                if (bp.Index == fallToIndex) continue;//代表不需要移動格子
                piece.Add(StartFall(grid, bp, fallToIndex));
            }
        }

        // The second pass, with another refill first, runs only when the warp manager reports at
        // least one warp.
        if (!piecePool.WarpManager.IsHadAnyWarp) return piece;

        //確保若範圍內有空格，就產生重新開始.
        piecePool.CheckAndCreatePieceFromBornPointGrid();
        for (int i = 0; i < piecePool.Grids_Array.Length; i++)
        {
            Grid grid = piecePool.Grids_Array[i];
            if (grid.IsHadPiece == false || grid.GetPiece().IsCanFall == false) continue;

            BasePiece2 bp = grid.GetPiece();

            Vector2 fallToIndex;
            if (bp.NowState != BasePiece2.State.Falling
                && piecePool.IsCanFall(bp, out fallToIndex))
            {
                if (bp.Index == fallToIndex) continue;//代表不需要移動格子
                piece.Add(StartFall(grid, bp, fallToIndex));
            }
        }
        return piece;
    }

    /// <summary>
    /// 開始執行下落, 輸入下落的格子跟此方塊
    /// 回傳掉落進度讓上層做掉落的群聚(用一個更新迴圈)
    /// </summary>
    /// <param name="grid"></param>
    /// <param name="bp"></param>
    /// <param name="fallToIndex"></param>
    private FallProgress StartFall(Grid grid, BasePiece2 bp, Vector2 fallToIndex)
    {
        // The drop runs from the piece's current index and world position to the destination index
        // and that grid's world position.
        FallProgress fall = new FallProgress(bp, puzzlePanel);
        fall.StartFall(bp.Index, fallToIndex, bp.transform.position, piecePool.GetGrid(fallToIndex).transform.position);
        return fall;
    }

}
