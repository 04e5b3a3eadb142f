/*
 * Detects matches already on the board. FindMatching collects up to two matching cells each way
 * from a start piece, along the row into MatchLine1 and along the column into MatchLine2. It trims
 * the lines and returns data only when a match remains. GetAllMatching does this for every grid
 * and GetMatching for the given cells. Merge then drops matches that overlap one of equal or
 * higher level. MatchingData ranks the result, picks the bomb to create and lists the pieces to
 * delete.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lines never include the start piece, so a line of Count 2 is three in a row and Count 4 is
/// five. A default instance has null lines; callers skip it by testing MatchStartPiece for null.
/// </summary>
public struct MatchingData {
    public BasePiece2 MatchStartPiece;
    public List<BasePiece2> MatchLine1;
    public List<BasePiece2> MatchLine2;

    /// <summary>
    /// 獲取match等級
    /// 3消=2，4消=3，L消/T消=4，5消=5
    /// </summary>
    public int GetMatchLevel () {
        if (IsHadColorBombMacth ())
            return 5;
        if (IsHadWarppingMatch ())
            return 4;
        if (IsHadStripeBombMacth () || IsHadBorderBombMacth ())
            return 3;
        if (MatchLine1.Count >= 2 || MatchLine2.Count >= 2)
            return 2;
        return 0;
    }

    public bool IsHadAnyMatch () {
        if (GetMatchLevel () == 0)
            return false;
        return true;
    }

    public bool IsHadAnyBombMatch () {
        if (IsHadWarppingMatch () ||
            IsHadColorBombMacth () ||
            IsHadStripeBombMacth () ||
            IsHadBorderBombMacth ())
            return true;
        return false;
    }

    public bool IsHadWarppingMatch () {
        if (MatchLine1.Count >= 2 && MatchLine2.Count >= 2)
            return true;
        return false;
    }

    public bool IsHadColorBombMacth () {
        if (MatchLine1.Count >= 4 ||
            MatchLine2.Count >= 4)
            return true;
        return false;
    }

    public bool IsHadStripeBombMacth () {
        if (MatchLine1.Count == 3)
            return true;
        return false;
    }
    public bool IsHadBorderBombMacth () {
        if (MatchLine2.Count == 3)
            return true;
        return false;
    }
    /// <summary>
    /// Only line pieces are compared, not the start pieces themselves.
    /// </summary>
    public bool IsContains (MatchingData other) {
        for (int i = 0; i < MatchLine1.Count; i++) {
            if (other.MatchLine1.Contains (MatchLine1[i]))
                return true;
            if (other.MatchLine2.Contains (MatchLine1[i]))
                return true;
        }
        for (int i = 0; i < MatchLine2.Count; i++) {
            if (other.MatchLine1.Contains (MatchLine2[i]))
                return true;
            if (other.MatchLine2.Contains (MatchLine2[i]))
                return true;
        }
        return false;
    }
    /// <summary>
    /// A line of 3 in either direction gives Bomb_Cross.
    /// </summary>
    public PieceType GetCreateBombType () {
        if (IsHadColorBombMacth ()) {
            return PieceType.Bomb_Color;
        } else if (IsHadWarppingMatch ()) {
            return PieceType.Bomb_Wrapping;
        } else if (IsHadBorderBombMacth ()) {
            return PieceType.Bomb_Cross;
        } else if (IsHadStripeBombMacth ()) {
            return PieceType.Bomb_Cross;
        } else
            return PieceType.Normal;
    }
    /// <summary>
    /// The line choice follows the level order, so five in a row deletes only its own line.
    /// </summary>
    public List<BasePiece2> GetDeletePieces() {
        List<BasePiece2> deletePieces = new List<BasePiece2> ();
        if (!IsHadAnyMatch ())
            return deletePieces;
        deletePieces.Add (MatchStartPiece);
        if (MatchLine1.Count >= 4) {
            deletePieces.AddRange (MatchLine1);
        } else if (MatchLine2.Count >= 4) {
            deletePieces.AddRange (MatchLine2);
        } else if (IsHadWarppingMatch ()) {
            deletePieces.AddRange (MatchLine1);
            deletePieces.AddRange (MatchLine2);
        } else if (MatchLine1.Count >= 2) {
            deletePieces.AddRange (MatchLine1);
        } else if (MatchLine2.Count >= 2) {
            deletePieces.AddRange (MatchLine2);
        }
        return deletePieces;
    }
}
public class MatchingFinder {
    private PiecePool pool;

    public MatchingFinder (PiecePool pool) {
        this.pool = pool;
    }

    public List<MatchingData> GetAllMatching () {
        List<MatchingData> result = new List<MatchingData> ();
        foreach (Grid grid in pool.Grids_Array) {
            MatchingData md = FindMatching (grid);
            if (md.MatchStartPiece != null)
                result.Add (md);
        }
        return Merge(result);
    }

    /// <summary>
    /// 指定位置觸發的match
    /// </summary>
    public List<MatchingData> GetMatching (params Vector2[] indexs) {
        List<MatchingData> result = new List<MatchingData> ();
        foreach (Vector2 index in indexs) {
            MatchingData md = FindMatching (pool.GetGrid (index));
            if (md.MatchStartPiece != null)
                result.Add (md);
        }
        return Merge(result);
    }
    #region private methods

    private MatchingData FindMatching (Grid grid) {
        if (!grid.IsHadPiece)
            return default(MatchingData);
        return FindMatching (grid.GetPiece());
    }

    /// <summary>
    /// 核心演算法
    /// </summary>
    private MatchingData FindMatching (BasePiece2 bp) {
        // No match is reported as default data with null lines.
        if (bp == null || !bp.IsCanMatch)
            return default(MatchingData);        
        MatchingData md= new MatchingData ();
        md.MatchStartPiece = bp;
        md.MatchLine1 = new List<BasePiece2> ();
        md.MatchLine2 = new List<BasePiece2> ();

        // 尋找同一行
        FindMatchingContinuous (ref md.MatchLine1, md.MatchStartPiece,
            new Vector2 (bp.Index.x + 1, bp.Index.y),
            new Vector2 (bp.Index.x + 2, bp.Index.y));
        FindMatchingContinuous (ref md.MatchLine1, md.MatchStartPiece,
            new Vector2 (bp.Index.x - 1, bp.Index.y),
            new Vector2 (bp.Index.x - 2, bp.Index.y));

        // 尋找同一列
        FindMatchingContinuous (ref md.MatchLine2, md.MatchStartPiece,
            new Vector2 (bp.Index.x, bp.Index.y + 1),
            new Vector2 (bp.Index.x, bp.Index.y + 2));
        FindMatchingContinuous (ref md.MatchLine2, md.MatchStartPiece,
            new Vector2 (bp.Index.x, bp.Index.y - 1),
            new Vector2 (bp.Index.x, bp.Index.y - 2));

        // Example: Line1 4 and Line2 2 clears Line2, giving level 5. Line1 3 and Line2 2 is a
        // wrapping match, so both lines are kept.
        if (md.MatchLine1.Count >= 4) { // 行5
            md.MatchLine2.Clear ();
        } else if (md.MatchLine2.Count >= 4) { // 列5
            md.MatchLine1.Clear ();
        } else if (!md.IsHadWarppingMatch ()) {
            if (md.MatchLine1.Count == 3){ // 4消 條炸炸彈
                md.MatchLine2.Clear ();
            } else if (md.MatchLine2.Count == 3){ // 4消 條炸炸彈
                md.MatchLine1.Clear ();
            }
        }
        // One matching neighbour alone is not a match, so a line shorter than 2 is emptied before
        // the final test.
        if (md.MatchLine1.Count < 2)
            md.MatchLine1.Clear ();
        if (md.MatchLine2.Count < 2)
            md.MatchLine2.Clear ();
        if (md.IsHadAnyMatch())
            return md;
        return default(MatchingData);
    }

    /// <summary>
    /// Trace for three in a row A, B, C with list [A, B, C]: A's line {B, C} shares a piece with
    /// both B's and C's lines at equal level 2, so B and C are removed and only A remains. Each
    /// removal also steps i back so the outer pass rescans the shifted list, and the i &lt; 0 guard
    /// skips the negative values that several removals produce. On equal levels, the entry reached
    /// first as md1 survives.
    /// </summary>
    private List<MatchingData> Merge(List<MatchingData> datas){
        for (int i = 0; i < datas.Count; i++) {
            if (i < 0)
                continue;
            MatchingData md1 = datas[i];
            for (int j = 0; j < datas.Count; j++) {
                MatchingData md2 = datas[j];
                if (md1.MatchStartPiece == md2.MatchStartPiece)
                    continue;
                if (md1.IsContains (md2)) {
                    if (md1.GetMatchLevel () >= md2.GetMatchLevel ()) {
                        datas.RemoveAt (j);
                        j--;
                        i--;
                    }
                }
            }
        }
        return datas;
    }

    /// <summary>
    /// 尋找同行/列的連續3個棋子
    /// </summary>
    /// <param name="md">Md.</param>
    /// <param name="startPiece">Start piece.</param>
    /// <param name="index1">靠近中心的棋子位置</param>
    /// <param name="index2">更遠一個的棋子位置</param>
    private void FindMatchingContinuous(ref List < BasePiece2 > md, BasePiece2 startPiece,
        Vector2 index1, Vector2 index2){
        // The far cell is checked only if the near one matched, so a gap ends the run. Both cells
        // are compared with the start piece.
        BasePiece2 bp1 = GetMatchingPiece (startPiece, index1);
        if (bp1 != null) {
            md.Add (bp1);
            BasePiece2 bp2 = GetMatchingPiece (startPiece, index2);
            if (bp2 != null) {
                md.Add (bp2);
            }
        }
    }

    private BasePiece2 GetMatchingPiece(BasePiece2 bp, Vector2 otherIndex){
        // The grid must allow matching before its piece is compared.
        if (!pool.GridIsCanMatch (otherIndex))
            return null;
        BasePiece2 other = pool.GetPiece (otherIndex);
        if (bp.IsCanMatchWith (other)) {
            return other;
        }       
        return null;
    }
    #endregion
}
