/*
 * The column version of the line clear: it picks aia.Param1 random columns instead of rows and
 * inherits the tick-by-tick deletion.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SkillStripeDelete : SkillBorderDelete {

    public SkillStripeDelete(PuzzlePanel puzzlePanel, SkillData data)
        : base(puzzlePanel, data) {
    }

    protected override void Phase_Prepare() {
        deletePieces = GetRandomLinePiece(aia.Param1, false);
        ChangePieceLayer(false);
    }
}
