/*
 * Counts deleted pieces to decide when delayed-appearance pieces enter the board.
 * GetLateAppearPieceData collects every AppearPieceData with a positive AppearPieceCount. Each
 * DeleteOnePiece then advances two counters and queues due entries in AppearNow. CheckKey hands
 * the queued entries out one at a time in place of the caller's piece data. Counting pauses while
 * KeyPiece.KeyCount is 2 or more.
 */
using UnityEngine;
using System.Collections.Generic;

public class LateAppearCounter {
    private List<BornPointGrid> bornPointGrids = new List<BornPointGrid> ();

    private List<AppearPieceData> appearPieceDatas = new List<AppearPieceData> ();
    public List<AppearPieceData> AppearNow = new List<AppearPieceData> ();

    private int deletePieceCount;
    private int deletePieceCount_Loop;

    public LateAppearCounter (List<BornPointGrid> bornPointGrids) {
        this.bornPointGrids = bornPointGrids;
        // Resets the static key count, so a new counter starts with counting enabled.
        KeyPiece.KeyCount = 0;
    }
    public void GetLateAppearPieceData (PuzzleStageData data) {
        foreach (var pair in data.DeployDatas) {
            bool top;
            List<PieceData> pieceDatas = data.GetPieceData (pair.Key, out top);
            for (int i = 0; i < pieceDatas.Count; i++) {
                if (IsLateAppearPiece(pieceDatas[i])) {
                    appearPieceDatas.Add (pieceDatas[i] as AppearPieceData);
                }
            }
        }
    }
    public void DeleteOnePiece () {
        if (!IsCanCheckKey ())
            return;
        // Deletions made while counting is paused are lost, not deferred.
        deletePieceCount_Loop++;
        deletePieceCount++;
        CheckCount ();
        CheckCount_Loop ();
    }

    /// <summary>
    /// Returns and removes the oldest queued entry. With nothing queued, pd comes back unchanged.
    /// </summary>
    public PieceData CheckKey (PieceData pd) {
        if (AppearNow.Count > 0) {
            pd = AppearNow[0];
            AppearNow.RemoveAt (0);
        }
        return pd;
    }

    /// <summary>
    /// Loop entries share one counter and stay in the list. The first due entry in list order is
    /// queued, the counter resets and the scan stops, so at most one loop entry appears per
    /// deletion. Example: an entry with AppearPieceCount 5 is queued on the 5th, 10th and 15th
    /// deletion, unless an earlier loop entry took the reset.
    /// </summary>
    private void CheckCount_Loop () {
        if (appearPieceDatas.Count > 0) {
            for (int i = 0; i < appearPieceDatas.Count; i++) {
                if (appearPieceDatas[i].IsLoop &&
                    appearPieceDatas[i].AppearPieceCount <= deletePieceCount_Loop) {
                    AppearNow.Add (appearPieceDatas[i]);
                    deletePieceCount_Loop = 0;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// One-shot entries are compared with the running total and removed once queued. The i-- keeps
    /// the scan on the element that shifted into slot i.
    /// </summary>
    private void CheckCount () {
        if (appearPieceDatas.Count > 0) {
            for (int i = 0; i < appearPieceDatas.Count; i++) {
                if (!appearPieceDatas[i].IsLoop && 
                    appearPieceDatas[i].AppearPieceCount <= deletePieceCount) {
                    AppearNow.Add (appearPieceDatas[i]);
                    appearPieceDatas.RemoveAt (i);
                    i--;
                }
            }
        }
    }
    public static bool IsLateAppearPiece(PieceData pd){
        if (pd is AppearPieceData) {
            if ((pd as AppearPieceData).AppearPieceCount > 0) {
                return true;
            }
        }
        return false;
    }
    private bool IsCanCheckKey () {
        if (KeyPiece.KeyCount < 2)
            return true;
        return false;
    }
}
