/*
 * Uses the same piece selection as the line bomb skill, but every chosen piece becomes a wrapping
 * bomb with Hp 2.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SkillWrappingBombCreate : SkillLineBombCreate {
    public SkillWrappingBombCreate(PuzzlePanel puzzlePanel, SkillData data) 
        : base(puzzlePanel, data) {
    }

    protected override void Phase_Prepare() {
        deletePieces = puzzlePanel.Pool.GetRandomCanDestroyPieces(aia.Param1, true);
        ChangePieceLayer(false, deletePieces);
        CreateType = PieceType.Bomb_Wrapping;
    }
}
