/*
 * Picks one random destroyable, uncaught normal piece and replaces it with a color bomb of that
 * piece's color. It then deletes the new bomb at once, and waits half a second only when the bomb
 * was created.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine.EventSystems;
using System;

public class SkillColorDelete : SkillLogicBase {
    protected List<BasePiece2> deletePieces;

    public SkillColorDelete(PuzzlePanel puzzlePanel, SkillData data)
        : base(puzzlePanel, data) {
    }

    protected override void Phase_Prepare() {
        deletePieces = Helper.GetRandomCanDestroyNotBeCatchedNormalPieces(1, puzzlePanel.Pool);
        ChangePieceLayer(false, deletePieces);
    }

    protected override IEnumerator Phase_Action() {
        ChangePieceLayer(true, deletePieces);
        // When no eligible piece exists, the action ends right after restoring the layers.
        if (deletePieces.Count == 0) yield break;

        Vector2 index = deletePieces[0].Index;
        // The index and color are captured before the deletion, so the bomb can take the same cell
        // and color. The cast expects the helper to return NormalPiece2 instances.
        PieceColor pc = ((NormalPiece2)deletePieces[0]).PieceColor;
        bool isDelete = puzzlePanel.Pool.DeletePiece(index, false, DamgeSource.Skill, true);
        if (!isDelete) yield break;

        BasePiece2 newBomb = puzzlePanel.Pool.AddPiece(index, new PieceData(PieceType.Bomb_Color, pc));
        if (newBomb != null) {
            (newBomb as NormalPiece2).SetPieceColor(pc);
            puzzlePanel.Pool.DeletePiece(newBomb.Index, false, DamgeSource.Skill);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
