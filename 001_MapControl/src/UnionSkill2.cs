/*
 * A fixed-pattern line clear. It gathers the pieces of columns 1, 4 and 7 into three lists, then
 * relies on the inherited action to remove one piece from each column per tick.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UnionSkill2 : SkillBorderDelete {
    public UnionSkill2(PuzzlePanel puzzlePanel, SkillData data) 
        : base(puzzlePanel, data) {
    }

    protected override void Phase_Prepare() {
        deletePieces = new List<List<BasePiece2>>();
        deletePieces.Add(new List<BasePiece2>());
        deletePieces.Add(new List<BasePiece2>());
        deletePieces.Add(new List<BasePiece2>());
        // The scan runs from row 0 to the stage's RowCount. Cells without a piece are skipped, so
        // a column list may be shorter.
        for (int i = 0; i < puzzlePanel.StageData.RowCount; i++) {
            BasePiece2 piece0 = puzzlePanel.Pool.GetPiece(new Vector2(1, i));
            if (piece0 != null) deletePieces[0].Add(piece0);
            BasePiece2 piece1 = puzzlePanel.Pool.GetPiece(new Vector2(4, i));
            if (piece1 != null) deletePieces[1].Add(piece1);
            BasePiece2 piece2 = puzzlePanel.Pool.GetPiece(new Vector2(7, i));
            if (piece2 != null) deletePieces[2].Add(piece2);
        }

        ChangePieceLayer(false);
    }

    public override string GetSkillName() {
        return "2人のちから！";
    }
}
