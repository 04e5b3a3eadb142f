/// <summary>
/// Kind of a board cell (ResourcesLoader.CreateGrid picks the Grid class from it).
/// </summary>
public enum GridType
{
    Normal,
    BornPoint,
    SpaceThrough,
    SpaceNoThrough,
    CanPutNoThroughGrid,
    KeyHole,
    Warp,
    /// <summary>
    /// Produced by no stage code (PieceDataTable.ToGridType gives Normal), so the top and bottom
    /// row rule of PiecePool.CreateAllGrid that tests it never applies: a stage is built as
    /// written.
    /// </summary>
    NormalPiece,
}
