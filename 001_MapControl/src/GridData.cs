/// <summary>
/// What a board cell is; warps also carry their colour pair and end.
/// </summary>
public class GridData
{
    public GridType GridType { get; set; }
    public WarpGrid.WarpID WarpID { get; private set; }
    public bool IsWarpIn { get; private set; }

    public GridData(GridType gridType)
    {
        GridType = gridType;
    }

    public GridData(GridType gridType, WarpGrid.WarpID warpID, bool isWarpIn)
        : this(gridType)
    {
        WarpID = warpID;
        IsWarpIn = isWarpIn;
    }
}
