/*
 * A fixed-pattern cross clear. It gathers columns 2 and 6 and rows 3 and 7 into four lists, which
 * the inherited action drains one piece per list per tick.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UnionSkill3 : SkillBorderDelete {
    public UnionSkill3(PuzzlePanel puzzlePanel, SkillData data) 
        : base(puzzlePanel, data) {
    }

    protected override void Phase_Prepare() {
        deletePieces = new List<List<BasePiece2>>();
        deletePieces.Add(new List<BasePiece2>());
        deletePieces.Add(new List<BasePiece2>());
        deletePieces.Add(new List<BasePiece2>());
        deletePieces.Add(new List<BasePiece2>());
        // The scan length is fixed at 11 instead of being read from the stage size, and positions
        // where the pool returns no piece are skipped. Lists 0 and 1 vary y down a column, and
        // lists 2 and 3 vary x along a row.
        for (int i = 0; i < 11; i++) {
            BasePiece2 piece0 = puzzlePanel.Pool.GetPiece(new Vector2(2, i));
            if (piece0 != null) deletePieces[0].Add(piece0);
            BasePiece2 piece1 = puzzlePanel.Pool.GetPiece(new Vector2(6, i));
            if (piece1 != null) deletePieces[1].Add(piece1);
            BasePiece2 piece2 = puzzlePanel.Pool.GetPiece(new Vector2(i, 3));
            if (piece2 != null) deletePieces[2].Add(piece2);
            BasePiece2 piece3 = puzzlePanel.Pool.GetPiece(new Vector2(i, 7));
            if (piece3 != null) deletePieces[3].Add(piece3);
        }

        ChangePieceLayer(false);
    }

    public override string GetSkillName() {
        return "みんなのちから！";
    }
}
