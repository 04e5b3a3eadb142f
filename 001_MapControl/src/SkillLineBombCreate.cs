/*
 * Replaces aia.Param1 random destroyable pieces with special bombs of the same color. Each piece
 * is deleted, and a bomb of CreateType is added at its cell only if the pool reports success.
 * Subclasses set CreateType and the pieces in their own Phase_Prepare, while Phase_Action is
 * shared.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.EventSystems;
using System;

public class SkillLineBombCreate : SkillLogicBase {
    protected List<BasePiece2> deletePieces;
    /// <summary>
    /// The bomb type to create. Bomb_Border is treated as a request for either line bomb.
    /// </summary>
    protected PieceType CreateType;

    public SkillLineBombCreate(PuzzlePanel puzzlePanel, SkillData data)
        : base(puzzlePanel, data) {
    }

    protected override void Phase_Prepare() {
        deletePieces = puzzlePanel.Pool.GetRandomCanDestroyPieces(aia.Param1, true);
        ChangePieceLayer(false, deletePieces);
        CreateType = PieceType.Bomb_Border;
    }

    protected override IEnumerator Phase_Action() {
        // 配置
        ChangePieceLayer(true, deletePieces);

        // 把所有删除点，转换为特殊道具
        for (int a = 0; a < deletePieces.Count; a++) {
            Vector2 index = deletePieces[a].Index;
            PieceColor pc = ((NormalPiece2)deletePieces[a]).PieceColor;
            bool isDelete = puzzlePanel.Pool.DeletePiece(index, false, DamgeSource.Skill, true);
            if (!isDelete) continue;

            // 创造出一个道具
            PieceType type = CreateType;
            if (type == PieceType.Bomb_Border) {
                // Range(0, 2) returns 0 or 1, giving Bomb_Stripe or Bomb_Border with even odds for
                // each piece.
                type = UnityEngine.Random.Range(0, 2) == 0 ?
                    PieceType.Bomb_Stripe : PieceType.Bomb_Border;
            }

            PieceData data = new PieceData(type, pc);
            // Wrapping bombs are created with Hp 2.
            if (data.PieceType == PieceType.Bomb_Wrapping) {
                data.Hp = 2;
            }
            BasePiece2 newBomb = puzzlePanel.Pool.AddPiece(index, data);
        }

        yield return new WaitForSeconds(0.1f);
    }
}
