/// <summary>
/// サポートスキル・アイテム生成
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SupSkillItemDeploy : SupSkillLogicBase
{
    /// <summary>
    /// Predicate passed to RandomSelect: a grid qualifies only when it holds no piece.
    /// </summary>
    static ConditionDel<Grid> isEmptyGrid = (Grid g) =>
    {
        if (g.IsHadPiece) { return false; }
        return true;
    };

    protected List<Vector2> targetIndexs = new List<Vector2>();

    public SupSkillItemDeploy(PuzzlePanel puzzlePanel, SupportSkillData data) : base(puzzlePanel, data) { }

    protected override void Phase_Prepare()
    {
        // Param2 is how many items to place. Empty grids of type CanPutNoThroughGrid are
        // preferred, and any shortfall comes from board pieces. For example, Param2 = 5 with 3
        // empty grids takes 2 positions from pieces.
        int ItemNum = data.Param2;
        targetIndexs = GetRandomIndexOutsideTheBoard(ItemNum);
        if (targetIndexs.Count < ItemNum)
        {
            targetIndexs.AddRange(GetRandomIndexInTheBoard(ItemNum - targetIndexs.Count));
        }
        // The selection marker plays on every target, and only targets that hold a piece are
        // raised to the top layer.
        PlaySelectEffect(targetIndexs);
        ChangePieceLayer(false, targetIndexs);
    }
    protected override IEnumerator Phase_Action()
    {
        // This fixed 0.45 s pause lets the selection effect show before the pieces are swapped.
        yield return new WaitForSeconds(0.45f);
        ChangePieceLayer(true, targetIndexs);
        for (int i = 0; i < targetIndexs.Count; i++)
        {
            Vector2 index = targetIndexs[i];
            // A random color covers empty grids. When a piece exists, its color is kept, so the
            // item matches what it replaces.
            PieceColor pc = puzzlePanel.Pool.GetRandomPieceColor();
            BasePiece2 piece = puzzlePanel.Pool.GetPiece(index);
            if (piece != null)
            {
                pc = piece.PieceData.Color;
            }
            //ITEMピースを生成.
            bool isDelete = puzzlePanel.Pool.DeletePiece(index, false, DamgeSource.Skill, true);     //piece削除
            PieceData pieceData = GetItemData(pc);  //生成ピースデータ取得
            BasePiece2 itemPiece = puzzlePanel.Pool.AddPiece(index, pieceData, false);
        }
    }
    protected override void Phase_End() { }
    protected virtual PieceData GetItemData(PieceColor pc)
    {
        // Param1 picks the item kind. 1 gives the default apple and 2 the blue apple, both built
        // from Param3 and 1. Any other value logs an error and returns a Normal piece of Color06.
        if (data.Param1 == 1)
        {
            return new ApplePieceData(data.Param3, 1);
        }
        else if (data.Param1 == 2)
        {
            return new ApplePieceData(data.Param3, PieceType.AppleBlue, 1);
        }
        else
        {
            Debug.LogError("SupSkillItemDeploy error :  not support Param1 == " + data.Param1);
        }
        return new PieceData(PieceType.Normal, PieceColor.Color06);
    }

    protected List<Vector2> GetRandomIndexInTheBoard(int count)
    {
        List<Vector2> indexs = new List<Vector2>();

        // The helper picks the pieces, and each chosen piece contributes its own Index, so the
        // list is as long as the pieces returned.
        List<BasePiece2> getPieces = Helper.GetRandomCanDestroyNotBeCatchedNormalPieces(count, piecePool);
        for (int i = 0; i < getPieces.Count; i++)
        {
            indexs.Add(getPieces[i].Index);
        }

        return indexs;
    }

    /// <summary>
    /// ボードの上にあるグリットランダムを返す
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    List<Vector2> GetRandomIndexOutsideTheBoard(int count)
    {
        List<Vector2> indexs = new List<Vector2>();
        // Candidates are all grids of type CanPutNoThroughGrid, filtered by isEmptyGrid before the
        // random pick.
        List<Grid> grids = Helper.RandomSelect(count, puzzlePanel.Pool.GetGridsByType(GridType.CanPutNoThroughGrid), isEmptyGrid);

        for (int i = 0; i < grids.Count; i++)
        {
            indexs.Add(grids[i].Index);
        }

        return indexs;
    }
}
