/*
 * Striped bomb that clears cells outward from its own cell, one cell per list each step. On
 * deletion, unless already combined, it builds two lists along its row, one running toward lower x
 * and one toward higher x. A coroutine on the pool then removes the head of every non-empty list
 * each step, so all lines advance together, and runs the base deletion when every list is empty.
 * Swapping with a line bomb swaps in a four-line cross, and swapping with a wrapping bomb swaps in
 * three crosses; this bomb is marked WaitToLaunch, the partner NotLaunch, and then both are
 * deleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 條紋炸彈方塊
/// </summary>
public class BorderBomb : BombPieceBase
{
    /// <summary>
    /// 刪除名單
    /// </summary>
    protected List<List<Vector2>> deleteList = new List<List<Vector2>>();

    public override void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);
    }

    /// <summary>
    /// 產生方塊時會呼叫此方法
    /// </summary>
    public override void OnCreateEvent()
    {
        // A fresh list on creation stops a bomb reused from this object firing earlier lines.
        deleteList = new List<List<Vector2>>();
        base.OnCreateEvent();
    }

    #region 事件觸發相關

    /// <summary>
    /// 方塊被刪除時
    /// </summary>
    public override void OnDeleteEvent(bool isPlayDeleteEffectbool)
    {
        // A combined bomb keeps the list CheckBombSynthesize built. A partner marked NotLaunch
        // keeps the empty list from OnCreateEvent, so DeleteProgress ends at once and goes
        // straight to the base deletion.
        if (SynthesizeSign == Synthesize.None)
        {
            SetDeleteList();
        }
        // The coroutine runs on the pool because Hide below deactivates this object, which would
        // stop a coroutine started on it.
        piecePool.StartCoroutine(DeleteProgress());
        EffectManager.Instance.Play(EffectManager.Name.NormalPieceDelete, this.transform.position);
        Hide();
    }

    /// <summary>
    /// 定義刪除規則的方法
    /// </summary>
    protected virtual void SetDeleteList()
    {
        deleteList = new List<List<Vector2>>();
        deleteList.Add(new List<Vector2>());
        deleteList.Add(new List<Vector2>());

        // Both lists start at the bomb's own cell. With Index (2,4) and ColCount 6 the first list
        // is (2,4),(1,4),(0,4) and the second is (2,4),(3,4),(4,4),(5,4).
        for (int i = 0; i < piecePool.StageData.ColCount; i++)
        {
            if (Index.x - i >= 0) deleteList[0].Add(new Vector2(Index.x - i, Index.y));
            if (Index.x + i < piecePool.StageData.ColCount) deleteList[1].Add(new Vector2(Index.x + i, Index.y));
        }
    }
    #endregion

    protected override void CheckBombSynthesize(BasePiece2 otherPiece)
    {
        BombPieceBase otherBomb = otherPiece as BombPieceBase;
        // If either bomb is already combined nothing happens, so one swap sets up only one
        // combination.
        if (SynthesizeSign != Synthesize.None || otherBomb.SynthesizeSign != Synthesize.None)
        {
            return;
        }
        if (otherBomb.PieceType == PieceType.Bomb_Border || otherBomb.PieceType == PieceType.Bomb_Stripe)
        {
            deleteList = GetLineXLineDeleteList(Index, puzzlePanel.StageData);
            SynthesizeSign = Synthesize.Synthesize_WaitToLaunch;
            otherBomb.SynthesizeSign = Synthesize.Synthesize_NotLaunch;
        }
        else if (otherBomb.PieceType == PieceType.Bomb_Wrapping)
        {
            deleteList = GetLineXWrappingDeleteList(Index, puzzlePanel.StageData);
            SynthesizeSign = Synthesize.Synthesize_WaitToLaunch;
            otherBomb.SynthesizeSign = Synthesize.Synthesize_NotLaunch;
            ((WrappingBomb)otherBomb).OnDamgeEvent();
        }
        // The base call deletes both pieces only when a branch above set WaitToLaunch; for other
        // partner types the mark stays None and it returns.
        base.CheckBombSynthesize(otherPiece);
    }

    /// <summary>
    /// 刪除方塊的執行序
    /// </summary>
    IEnumerator DeleteProgress()
    {
        Vector2 startIndex = Index;
        // Each pass deletes one cell from every non-empty list, and the loop stops when a pass
        // finds them all empty, with at most 99 passes.
        for (int i = 0; i < 99; i++)
        {
            bool isDeleteOver = true;
            for (int j = 0; j < deleteList.Count; j++)
            {
                if (deleteList[j].Count > 0)
                {
                    DeleteOnePiece(deleteList[j]);
                    isDeleteOver = false;
                }
            }


            if (isDeleteOver) break;

            yield return new WaitForSeconds(PuzzleBaseSetting.Values.StripeBorderBombDelete_Delay_Time);
        }

        // The base deletion, with its gauge and callback, runs only after every line has finished.
        base.OnDeleteEvent(false);
    }

    /// <summary>
    /// 刪除單個方塊
    /// </summary>
    /// <param name="deleteList"></param>
    private void DeleteOnePiece(List<Vector2> deleteList)
    {
        if (deleteList.Count > 0)
        {
            PlayBombDeleteEffect(deleteList[0]);
            piecePool.DeletePiece(deleteList[0], true, DamgeSource.Bomb, false);
            // Removing the head makes the next step take the next cell along the line.
            deleteList.RemoveAt(0);
        }
    }

    /// <summary>
    /// 方塊被刪除時的特效播放
    /// </summary>
    /// <param name="index"></param>
    private void PlayBombDeleteEffect(Vector2 index)
    {
        Grid grid = piecePool.GetGrid(index);
        // The removal effect plays only for a cell whose grid exists and has a background.
        if (grid != null && grid.IsHadBackground)
        {
            EffectManager.Instance.Play(EffectManager.Name.GimmickPieceRemove, grid.transform.position);
        }
    }

    /// <summary>
    /// 一字型炸彈碰一字型炸彈的刪除規則
    /// </summary>
    /// <param name="index"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    private static List<List<Vector2>> GetLineXLineDeleteList(Vector2 index, PuzzleStageData data)
    {
        // Four lists: from the centre toward lower x, higher x, lower y and higher y.
        List<List<Vector2>> deleteList = new List<List<Vector2>>();
        deleteList = new List<List<Vector2>>();
        deleteList.Add(new List<Vector2>());
        deleteList.Add(new List<Vector2>());
        deleteList.Add(new List<Vector2>());
        deleteList.Add(new List<Vector2>());

        // One step more than the board, so that a centre one cell off the board (a combination at
        // an edge) still reaches the far end of its row or column.
        for (int i = 0; i <= data.ColCount; i++)
        {
            if (index.x - i >= 0) deleteList[0].Add(new Vector2(index.x - i, index.y));
            // With index.x -1 and ColCount 6, the higher-x list gets x 0 to 5 for i 1 to 6, so it
            // reaches the last column only because i may equal ColCount.
            if (index.x + i < data.ColCount) deleteList[1].Add(new Vector2(index.x + i, index.y));
        }

        for (int i = 0; i <= data.RowCount; i++)
        {
            if (index.y - i >= 0) deleteList[2].Add(new Vector2(index.x, index.y - i));
            if (index.y + i < data.RowCount) deleteList[3].Add(new Vector2(index.x, index.y + i));
        }

        return deleteList;
    }

    /// <summary>
    /// 一字型炸彈碰巧克力炸彈的刪除規則
    /// </summary>
    /// <param name="index"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    private static List<List<Vector2>> GetLineXWrappingDeleteList(Vector2 index, PuzzleStageData data)
    {
        List<List<Vector2>> deleteList = new List<List<Vector2>>();

        // Three crosses centred on the bomb and its two diagonal neighbours give twelve lists
        // covering three rows and three columns; cells where crosses overlap appear in more than
        // one list.
        List<List<Vector2>> upleft = GetLineXLineDeleteList(new Vector2(index.x - 1, index.y - 1), data);
        List<List<Vector2>> center = GetLineXLineDeleteList(new Vector2(index.x, index.y), data);
        List<List<Vector2>> downright = GetLineXLineDeleteList(new Vector2(index.x + 1, index.y + 1), data);
        deleteList.AddRange(upleft);
        deleteList.AddRange(center);
        deleteList.AddRange(downright);
        return deleteList;
    }
}
