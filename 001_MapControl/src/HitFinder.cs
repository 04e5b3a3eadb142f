/*
 * Finds a move that would create a three-piece match. FindHit tries Find3Match_Form1 first, which
 * looks around each grid for three matching neighbours, and runs Find3Match_Form2 only if that
 * fails; Form2 takes an adjacent matching pair and searches the cross around the cell beyond
 * either end of the pair. Each candidate triple is handed to HitData, which picks the piece to
 * move and its target cell and asks the pool whether that swap is allowed. A candidate counts only
 * when HitData.IsMatch is set. FindHit_New instead reports the first match that MatchingFinder
 * already sees on the board.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitFinder {

    private PiecePool piecePool;

    public HitFinder (PiecePool pool) {
        this.piecePool = pool;
    }

    /// <summary>
    /// Returns null when neither search produces a HitData with IsMatch set.
    /// </summary>
    public HitData  FindHit() {
        HitData hd = null;
        Find3Match_Form1(ref  hd);
        if (hd == null)
            Find3Match_Form2(ref  hd);
        return hd;
    }

    /// <summary>
    /// 爲了觸發光芒壓提示按鈕
    /// </summary>
    public List<BasePiece2> FindHit_New () {
        MatchingFinder finder = new MatchingFinder (piecePool);
        List<MatchingData> mds = finder.GetAllMatching ();
        List<BasePiece2> pieceSelect = new List<BasePiece2> ();
        // Only the first entry of the merged list is used: its start piece, then its Line1 and
        // Line2 pieces, with any piece already added skipped. With no match an empty list is
        // returned, never null.
        if (mds != null && mds.Count > 0) {
            pieceSelect.Add (mds[0].MatchStartPiece);
            for (int i = 0; i < mds[0].MatchLine1.Count; i++) {
                if (!pieceSelect.Contains (mds[0].MatchLine1[i]))
                    pieceSelect.Add (mds[0].MatchLine1[i]);
            }
            for (int i = 0; i < mds[0].MatchLine2.Count; i++) {
                if (!pieceSelect.Contains (mds[0].MatchLine2[i]))
                    pieceSelect.Add (mds[0].MatchLine2[i]);
            }
            return pieceSelect;
        }
        return new List<BasePiece2> ();
    }

    /// <summary>
    /// 檢驗4個方向的前兩個棋盤上個數
    /// 1<u>2
    /// </summary>
    private void Find3Match_Form1(ref HitData hd) {
        // One list is shared by all neighbours of a grid and cleared after each outer j, so each j
        // yields at most one candidate.
        List<BasePiece2> pieceSelect = new List<BasePiece2> ();
        for (int i = 0; i < piecePool.Grids_Array.Length; i++) {
            Grid grid = piecePool.Grids_Array[i];
            // Gathers the pieces in the four orthogonal neighbours of this grid.
            List<BasePiece2> sur = piecePool.GetPiecesNoNull (
                grid.Index + new Vector2 (1, 0),
                grid.Index + new Vector2 (0, 1),
                grid.Index + new Vector2 (-1, 0),
                grid.Index + new Vector2 (0, -1));
            if (sur.Count >= 3) { // 周圍有3個以上，必定內部兩兩有關聯出現3消
                for (int j = 0; j < sur.Count; j++) {
                    pieceSelect.Add (sur[j]);
                    // k also runs over j itself. HitData is built only when the list reaches
                    // exactly three, so pieces added later for the same j are never tested.
                    for (int k = 0; k < sur.Count; k++) {
                        if (IsCanMatch(sur[j], sur[k])) {
                            pieceSelect.Add (sur[k]);
                            if (pieceSelect.Count == 3) {
                                hd = new HitData (pieceSelect, piecePool);
                                if (hd.IsMatch)
                                    return;
                                else
                                    hd = null;
                            }
                        }                        
                    }
                    pieceSelect.Clear ();
                }
            }
        }
    }
    /// <summary>
    /// 找A<u>B<d>C形式的
    /// </summary>
    private void Find3Match_Form2(ref HitData hd) {
        BasePiece2 one = null;
        BasePiece2 two = null;
        BasePiece2 three = null;
        for (int i = 0; i < piecePool.Grids_Array.Length; i++) {
            one = piecePool.Grids_Array[i].GetPiece ();
            if (one == null || !one.IsCanMatch)
                continue;
            // Neighbours of one; each one that passes IsCanMatch with one is tried as the second
            // piece of the pair.
            List<BasePiece2> _2ndOutsideMatch = piecePool.GetPiecesNoNull (
                    one.Index + new Vector2 (1, 0),
                    one.Index + new Vector2 (-1, 0),
                    one.Index + new Vector2 (0, 1),
                    one.Index + new Vector2 (0, -1));
            foreach (BasePiece2 i2 in _2ndOutsideMatch) {
                if (!IsCanMatch(i2, one))
                    continue;
                three = FindThird (one, i2);
                if (three != null) {
                    two = i2;
                    break;
                }
            }
            // three is null at the start of every pass after the first, because success breaks and
            // failure resets it, and two is set in the same step that finds three, so the triple
            // always belongs to the current grid.
            if (one != null && two != null && three != null) {
                hd = new HitData (new List<BasePiece2> (){ one, two, three }, piecePool);
                if (hd.IsMatch)
                    break;
                else {
                    hd = null;
                    three = null;
                }
            }
        }
    }
    /// <summary>
    /// 以point為中心作十字搜查，
    /// 返回其中可與source相消的棋子
    /// </summary>
    private BasePiece2 FindMatch_Cross(BasePiece2 point, BasePiece2 source) {
        // With no piece in the probe cell, no search is made around it.
        if (point == null) {
            return null;
        }
        // The probe cell itself is searched as well as its four neighbours; the first piece in the
        // returned list that can match source is returned.
        List<BasePiece2> sur = piecePool.GetPiecesNoNull (
                    point.Index,
                    point.Index + new Vector2 (1, 0),
                    point.Index + new Vector2 (-1, 0),
                    point.Index + new Vector2 (0, 1),
                    point.Index + new Vector2 (0, -1));
        for (int i = 0; i < sur.Count; i++) {
            if (IsCanMatch(source, sur[i]))
                return sur[i];
        }
        return null;
    }
    /// <summary>
    /// Example: one at (2,5) and two at (2,4) share x with one higher, so the cell past one, (2,6),
    /// is probed for a piece matching one, then the cell past two, (2,3), for a piece matching two.
    /// The else branch treats the pair as sharing a row and does the same along x.
    /// </summary>
    private BasePiece2 FindThird(BasePiece2 one, BasePiece2 two) {
        BasePiece2 three = null;

        if (one.Index.x == two.Index.x) { // 同列
            if (one.Index.y > two.Index.y) { // 1在2之上
                three = FindMatch_Cross (piecePool.GetPiece (one.Index + new Vector2 (0, 1)), one);
                if (three != null) {
                    return three;
                }
                three = FindMatch_Cross (piecePool.GetPiece (two.Index + new Vector2 (0, -1)), two);
                if (three != null) {                    
                    return three;
                }
            } else {
                three = FindMatch_Cross (piecePool.GetPiece (two.Index + new Vector2 (0, 1)), two);
                if (three != null) {
                    return three;
                }
                three = FindMatch_Cross (piecePool.GetPiece (one.Index + new Vector2 (0, -1)), one);
                if (three != null) {
                    return three;
                }
            }
        } else { // 同行
            if (one.Index.x > two.Index.x) { // 1在2右邊
                three = FindMatch_Cross (piecePool.GetPiece (one.Index + new Vector2 (1, 0)), one);
                if (three != null) {
                    return three;
                }
                three = FindMatch_Cross (piecePool.GetPiece (two.Index + new Vector2 (-1, 0)), two);
                if (three != null) {
                    return three;
                }
            } else {
                three = FindMatch_Cross (piecePool.GetPiece (two.Index + new Vector2 (1, 0)), two);
                if (three != null) {
                    return three;
                }
                three = FindMatch_Cross (piecePool.GetPiece (one.Index + new Vector2 (-1, 0)), one);
                if (three != null) {
                    return three;
                }
            }
        }
        return null;
    }
    private bool IsCanMatch(BasePiece2 one, BasePiece2 two) {
        // A wall between the two indices rules out the match before the pieces' own rule is asked.
        if (piecePool.WallManager.IsBlock(one.Index, two.Index))
            return false;
        return one.IsCanMatchWith (two);
    }

    #region class 

    /// <summary>
    /// First and Second are the aligned pair, Hit is the piece to move, and HitMoveToIndex is the
    /// cell it would move into.
    /// </summary>
    public class HitData {
        public NormalPiece2 First;
        public NormalPiece2 Second;
        public NormalPiece2 Hit;
        public Vector2 HitMoveToIndex;
        public bool IsMatch;

        /// <summary>
        /// 完成參數初始化
        /// 注意：需要先判斷是否有3match
        /// </summary>
        /// <param name="_3match">_3match.</param>
        public HitData (List<BasePiece2> _3match, PiecePool piecePool) {
            // The first pair in list order that shares a row or column becomes First and Second,
            // and the remaining piece becomes Hit. All three must be NormalPiece2, since the Index
            // reads below go through these casts.
            if (IsInSameColOrRow (_3match[0].Index, _3match[1].Index)) {
                First = _3match[0] as NormalPiece2;
                Second = _3match[1] as NormalPiece2;
                Hit = _3match[2] as NormalPiece2;
            } else if (IsInSameColOrRow (_3match[0].Index, _3match[2].Index)) {
                First = _3match[0] as NormalPiece2;
                Second = _3match[2] as NormalPiece2;
                Hit = _3match[1] as NormalPiece2;
            } else {
                First = _3match[1] as NormalPiece2;
                Second = _3match[2] as NormalPiece2;
                Hit = _3match[0] as NormalPiece2;
            }
            // 結果：Hit 是被撞的那個
            // 取同行或同列
            if ((First.Index.x == Second.Index.x) && (First.Index.x == Hit.Index.x)) {
                if (Hit.Index.y > First.Index.y)
                    HitMoveToIndex = new Vector2 (Hit.Index.x, Hit.Index.y - 1);
                else
                    HitMoveToIndex = new Vector2 (Hit.Index.x, Hit.Index.y + 1);
            } else if ((First.Index.y == Second.Index.y) && (First.Index.y == Hit.Index.y)) {
                if (Hit.Index.x > First.Index.x)
                    HitMoveToIndex = new Vector2 (Hit.Index.x - 1, Hit.Index.y);
                else
                    HitMoveToIndex = new Vector2 (Hit.Index.x + 1, Hit.Index.y);
            } else {
                // Example, L shape: First (2,5), Second (2,4), Hit (3,6). First and Second share
                // x, so Hit moves to (2,6), the pair's column on Hit's row.
                if (First.Index.x == Second.Index.x) {
                    HitMoveToIndex = new Vector2 (First.Index.x, Hit.Index.y); // 行
                } else {
                    HitMoveToIndex = new Vector2 (Hit.Index.x, First.Index.y); // 列
                }
            }
            // IsMatch stays false unless the pool allows replacing Hit's cell with the target
            // cell.
            if (piecePool.IsReplaceable (Hit.Index, HitMoveToIndex))
                IsMatch = true;
            if (IsMatch) {
                // Debug markers: blue for First, yellow for Second, green for Hit.
                VisualTest.AddWireSphere (First.transform.position, 0.3f, 2, Color.blue);
                VisualTest.AddWireSphere (Second.transform.position, 0.3f, 2, Color.yellow);
                VisualTest.AddWireSphere (Hit.transform.position, 0.3f, 2, Color.green);
            }
        }
        private bool IsInSameColOrRow(Vector2 v1, Vector2 v2) {
            if (v1.x == v2.x || v1.y == v2.y)
                return true;
            return false;
        }
    }

    #endregion
}
