/*
 * Clears whole board lines as a skill. Preparation picks random rows that hold normal grids and
 * gathers each row's pieces in scan order. On each tick the action removes the first remaining
 * piece of every line, so all lines drain side by side with a configured delay between ticks.
 * Phase_Prepare must fill deletePieces before Phase_Action runs, and subclasses replace only the
 * preparation to pick other lines.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Linq;

public class SkillBorderDelete : SkillLogicBase {
    /// <summary>
    /// One list per chosen line. Phase_Action consumes each list from the front, so the lists are
    /// empty once all deletion passes have finished.
    /// </summary>
    protected List<List<BasePiece2>> deletePieces;

    public SkillBorderDelete(PuzzlePanel puzzlePanel, SkillData data)
        : base(puzzlePanel, data) {
    }

    protected override void Phase_Prepare() {
        deletePieces = GetRandomLinePiece(aia.Param1, true);
        ChangePieceLayer(false);
    }

    protected override IEnumerator Phase_Action() {
        ChangePieceLayer(true);

        // Each pass removes at most one piece per line, and the bound of 99 passes caps the
        // coroutine. Example: lines of 9 and 7 pieces need 9 deleting passes with a wait after
        // each, and the 10th pass finds every list empty and breaks.
        for (int i = 0; i < 99; i++) {
            bool isDeleteOver = true;
            for (int a = 0; a < deletePieces.Count; a++) {
                if (deletePieces[a].Count > 0) {
                    DeleteOnePiece(deletePieces[a]);
                    isDeleteOver = false;
                }
            }
            
            if (isDeleteOver) {
                break;
            }

            yield return new WaitForSeconds(PuzzleBaseSetting.Values.StripeBorderBombDelete_Delay_Time);
        }
    }

    private void DeleteOnePiece(List<BasePiece2> deleteList) {
        if (deleteList.Count > 0 && deleteList[0] != null) {
            bool isDeleteOk = puzzlePanel.Pool.DeletePiece(deleteList[0].Index, true, DamgeSource.Skill);
            if (isDeleteOk) EffectManager.Instance.Play(EffectManager.Name.GimmickPieceRemove, deleteList[0].transform.position);
            // The head is dropped whether or not the pool accepted the deletion, so a refused
            // piece is not retried.
            deleteList.RemoveAt(0);
        }
    }

    protected override void Phase_End() {
    }

    protected void ChangePieceLayer(bool isChangeBack) {
        for (int a = 0; a < deletePieces.Count; a++) {
            ChangePieceLayer(isChangeBack, deletePieces[a]);
        }
    }

    protected List<List<BasePiece2>> GetRandomLinePiece(int count, bool isHorizontal) {

        List<List<BasePiece2>> result = new List<List<BasePiece2>>();
        NormalGridLineData norData = new NormalGridLineData(puzzlePanel);
        List<int> gridLine = new List<int>();
        if (isHorizontal) gridLine = norData.Row;
        else gridLine = norData.Col;

        // Clamping to the number of distinct lines lets the rejection loop below finish. Asking
        // for 5 rows on a board with 4 normal rows yields all 4.
        if (count > gridLine.Count) count = gridLine.Count;

        List<int> allLine = new List<int>();
        while (allLine.Count < count) {
            // Draws with replacement and discards repeats until count distinct lines are held, so
            // the chosen lines come in random order.
            int line = gridLine[UnityEngine.Random.Range(0, gridLine.Count)];
            if (!allLine.Contains(line)) allLine.Add(line);
        }

        for (int a = 0; a < allLine.Count; a++) {
            List<BasePiece2> temp = new List<BasePiece2>();
            // Scans the whole line, as long as the board. Empty cells are skipped, so a line's list
            // may hold fewer pieces.
            for (int i = 0; i < (isHorizontal ? puzzlePanel.StageData.ColCount : puzzlePanel.StageData.RowCount); i++) {
                Vector2 index = new Vector2(allLine[a], i);
                // Horizontal means a row: x walks the columns while y stays on the chosen row.
                // Otherwise x is fixed to the chosen column and y walks the rows.
                if (isHorizontal) index = new Vector2(i, allLine[a]);

                BasePiece2 piece = puzzlePanel.Pool.GetPiece(index);
                if (piece != null) {
                    temp.Add(piece);
                }
            }
            result.Add(temp);
        }

        return result;
    }

    /// <summary>
    /// Collects, without duplicates, the row numbers (Index.y) and column numbers (Index.x) that
    /// contain at least one grid of type Normal, in grid array order.
    /// </summary>
    protected class NormalGridLineData {
        public List<int> Row = new List<int>();
        public List<int> Col = new List<int>();

        public NormalGridLineData(PuzzlePanel puzzlePanel) {
            for (int a = 0; a < puzzlePanel.Pool.Grids_Array.Length; a++) {
                Grid grid = puzzlePanel.Pool.Grids_Array[a];
                if (grid.Type == GridType.Normal) {
                    if (!Row.Contains((int)grid.Index.y)) Row.Add((int)grid.Index.y);
                    if (!Col.Contains((int)grid.Index.x)) Col.Add((int)grid.Index.x);
                }
            }
        }
    }
}
