/*
 * Board cells. Grid holds one piece and one second piece, knows its up, down, right and left
 * neighbours, and applies damage. The second piece is hit first, the piece is hit only if it is
 * not protected, and a destroyed piece notifies the neighbours. Subclasses change only capability
 * flags or hooks: born points ask the pool for a new piece when the cell below falls, space cells
 * block placement, and normal cells allow matching, background and initial pieces.
 */
using UnityEngine;
using System.Collections.Generic;

// ボーンの場所
public class BornPointGrid : Grid
{
    public PieceData NextPieceData;
    protected override bool isPlaceable
    {
        get { return false; }
    }
    public override bool IsCanBevelFall
    {
        get { return false; }
    }
    /// <summary>
    /// Overrides the empty base hook to ask the pool to create a piece from this born point.
    /// </summary>
    public override void OnBelowGridPieceFall()
    {
        piecePool.CheckAndCreatePieceFromBornPointGrid();
    }
}

// 箱がない、板はあるからスルーはできない。
public class CanPutNoThroughGrid : Grid
{
    protected override bool isPlaceable
    {
        get { return false; }
    }
    public override bool IsCanPutSpecialPieceAtFirst
    {
        get { return true; }
    }

    /// <summary>
    /// In the editor only, marks the cell with a yellow debug wire sphere.
    /// </summary>
    public override void Init(Vector2 index, PiecePool pool, GridData data)
    {
        base.Init(index, pool, data);
        if (Application.isEditor) VisualTest.AddWireSphere(WorldPos, 0.23f, 999f, Color.yellow);
    }
    /// <summary>
    /// Pieces never fall out of this cell, whatever second piece it holds.
    /// </summary>
    public override bool IsCanFall()
    {
        return false;
    }
}
public class Grid : MonoBehaviour
{
    public Vector2 Index { get; private set; }

    BasePiece2 piece;
    SecondPieceBase secondPiece;
    protected PiecePool piecePool;
    public GridType Type { get { return this.Data.GridType; } }
    public GridData Data { get; private set; }

    // 隣のグリッド
    Grid[] neighborGrids;

    public Vector3 WorldPos { get { return transform.position; } }

    public bool IsHadPiece { get; private set; }
    public bool IsHadSecondPiece { get; private set; }

    // 基本的にはスルー可能ならisplaceableは無い
    public virtual bool IsCanThrough { get { return false; } }

    // ピースを置けるかどうか。それともスルーだけできるか。
    // だから再出するときにIsPlaceableがtrueのグリッドにしかさいせいしない
    // スルー可能でも、置ける可能性があるから、基本的にはtrue
    protected virtual bool isPlaceable { get { return true; } }

    // 横から落下プチ可能のグリッド、箱グリッドはスルー可能でインプレースもできないけど、なぜか横落下できない。
    public virtual bool IsCanBevelFall { get { return true; } }


    public virtual bool IsGenerateNormalPieceAtFirst { get { return false; } }


    // スペシャルピースを初期配置として配置可能かどうか
    public virtual bool IsCanPutSpecialPieceAtFirst { get { return false; } }

    // グリッドの背景が表示されるがどうか
    public virtual bool IsHadBackground { get { return false; } }
    public virtual bool IsCanMatch { get { return false; } }

    public virtual void Init(Vector2 index, PiecePool pool, GridData data)
    {
        // Data must be set before the name is built, because Type reads Data.GridType.
        this.Data = data;
        piecePool = pool;
        Index = index;
        name = "Grid <" + index.x + "," + index.y + "> type : " + Type;
    }
    /// <summary>
    /// Cells for which the pool returns no grid are left out, so border cells have fewer than four
    /// neighbours. neighborGrids is null until this runs, and the neighbour events in OnDamge read
    /// it, so each grid needs this call before damage can destroy its piece.
    /// </summary>
    public void SetNeighborGrids()
    {
        List<Grid> ls = new List<Grid>();
        Grid Up = piecePool.GetGrid(Index + new Vector2(0, 1));
        Grid Down = piecePool.GetGrid(Index + new Vector2(0, -1));
        Grid Right = piecePool.GetGrid(Index + new Vector2(1, 0));
        Grid Left = piecePool.GetGrid(Index + new Vector2(-1, 0));

        if (Up != null) ls.Add(Up);
        if (Down != null) ls.Add(Down);
        if (Right != null) ls.Add(Right);
        if (Left != null) ls.Add(Left);

        neighborGrids = ls.ToArray();
    }

    // 外から特殊ピースをグリッドに配置する
    public void SetSecondPiece(SecondPieceBase gimic)
    {
        // Passing null clears the slot and the flag; a non-null piece is given this cell's index.
        // SetPiece below follows the same rule for the main piece.
        secondPiece = gimic;
        if (secondPiece != null)
        {
            secondPiece.SetIndex(Index);
            IsHadSecondPiece = true;
        }
        else IsHadSecondPiece = false;
    }
    // 外から普通ピースをグリッドに配置する
    public void SetPiece(BasePiece2 piece)
    {
        this.piece = piece;
        if (this.piece != null)
        {
            this.piece.SetIndex(Index);
            IsHadPiece = true;
        }
        else IsHadPiece = false;
    }

    public BasePiece2 GetPiece() { return piece; }
    public SecondPieceBase GetSecondPiece() { return secondPiece; }

    public bool IsReplaceable()
    {
        // A SmallRock second piece blocks placing here whatever the subclass says; otherwise the
        // subclass's isPlaceable decides.
        if (IsHadSecondPiece && secondPiece.PieceType == PieceType.SmallRock)
            return false;
        return isPlaceable;
    }

    public virtual bool IsCanFall()
    {
        if (IsHadSecondPiece && secondPiece.PieceType == PieceType.SmallRock)
            return false;
        return true;
    }

    /// <summary>
    /// The second piece is damaged first and stays attached here. The main piece is damaged only
    /// when there is no second piece or the second piece cannot protect it. Neighbour events fire
    /// only if the main piece is destroyed, and matching events only for DamgeSource.Macthing, so
    /// destroying just the second piece notifies nobody.
    /// </summary>
    public virtual void OnDamge(bool isPlayDeleteEffect, DamgeSource ds, out bool isDestroyPiece, out bool isDestroySecondPiece)
    {
        isDestroySecondPiece = DamgePiece(GetSecondPiece(), ds, isPlayDeleteEffect);
        isDestroyPiece = false;
        if (!IsHadSecondPiece || !secondPiece.IsCanProtectPiece)
        {
            isDestroyPiece = DamgePiece(GetPiece(), ds, isPlayDeleteEffect);
        }
        if (isDestroyPiece)
        {
            SentNextDeletEvent();
            if (ds == DamgeSource.Macthing)
                SentNextMatchingEvent();
        }
    }
    bool DamgePiece(BasePiece2 bp, DamgeSource ds, bool isPlayDeleteEffect = true)
    {
        // Pieces that are already deleting, marked undeletable, or immune to this source are left
        // untouched.
        if (bp == null || bp.NowState == BasePiece2.State.CannotDeleting || bp.NowState == BasePiece2.State.Deleting) return false;
        if (!bp.IsCanDamage(ds)) return false;

        // A piece with Hp above 1 only receives its damage event and survives; for example, Hp 3
        // returns false and the piece is not marked. Hp 1 or less marks the piece Deleting and
        // reports it destroyed.
        if (bp.Hp > 1)
        {
            bp.OnDamgeEvent();
            return false;
        }

        bp.SetPieceState(BasePiece2.State.Deleting);
        return true;
    }

    void SentNextMatchingEvent()
    {
        // Every neighbour's piece and second piece are both notified.
        for (int i = 0; i < neighborGrids.Length; i++)
        {
            if (neighborGrids[i].IsHadPiece) neighborGrids[i].piece.OnNextPieceMatching();
            if (neighborGrids[i].IsHadSecondPiece) neighborGrids[i].secondPiece.OnNextPieceMatching();
        }
    }
    void SentNextDeletEvent()
    {
        for (int i = 0; i < neighborGrids.Length; i++)
        {
            if (neighborGrids[i].IsHadPiece) neighborGrids[i].piece.OnNextPieceDelete();
            if (neighborGrids[i].IsHadSecondPiece) neighborGrids[i].secondPiece.OnNextPieceDelete();
        }
    }


    /// <summary>
    /// Empty hook; BornPointGrid overrides it.
    /// </summary>
    public virtual void OnBelowGridPieceFall()
    {

    }
}
/// <summary>
/// Adds nothing to NormalGrid, so it behaves the same way.
/// </summary>
public class KeyHoleGrid : NormalGrid
{

}
// 普通
public class NormalGrid : Grid
{

    /// <summary>
    /// Normal cells turn on every flag: initial normal and special pieces, background and matching.
    /// </summary>
    public override bool IsGenerateNormalPieceAtFirst
    {
        get { return true; }
    }

    public override bool IsCanPutSpecialPieceAtFirst
    {
        get { return true; }
    }

    public override bool IsHadBackground
    {
        get { return true; }
    }
    public override bool IsCanMatch
    {
        get { return true; }
    }
}
public class SpaceNoThroughGrid : Grid
{
    protected override bool isPlaceable
    {
        get { return false; }
    }
}
/// <summary>
/// Blocks placement but lets pieces pass through, whereas SpaceNoThroughGrid blocks both.
/// </summary>
public class SpaceThroughGrid : Grid
{
    protected override bool isPlaceable
    {
        get { return false; }
    }
    public override bool IsCanThrough
    {
        get { return true; }
    }
}
