using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One stage: board size, clear mission and what each cell lists. Index (x, y) is (column, row)
/// with (0, 0) at the bottom left.
/// </summary>
public class PuzzleStageData
{
    public int StageID { get; private set; }
    public int ColCount { get; private set; }
    public int RowCount { get; private set; }
    public ClearMission ClearMission;

    /// <summary>
    /// Layout codes of every cell that lists any.
    /// </summary>
    public Dictionary<Vector2, List<PieceDataType>> DeployDatas { get; private set; }

    private Dictionary<Vector2, List<Wall.Dir>> wallDatas;

    public PuzzleStageData(int stageID, int colCount, int rowCount, ClearMission clearMission,
        Dictionary<Vector2, List<PieceDataType>> deployDatas, Dictionary<Vector2, List<Wall.Dir>> wallDatas)
    {
        StageID = stageID;
        ColCount = colCount;
        RowCount = rowCount;
        ClearMission = clearMission;
        DeployDatas = deployDatas;
        this.wallDatas = wallDatas;
    }

    /// <summary>
    /// New piece data for every code of the cell that makes a piece (pieces keep and change their
    /// data, so nothing is shared between calls). isHadPiece is true when the cell lists NoPiece or
    /// a main piece placed at the start: then the cell gets no random piece. Overlays (chart,
    /// ground, small rock) and late-appearing pieces leave the random fill on.
    /// </summary>
    public List<PieceData> GetPieceData(Vector2 index, out bool isHadPiece)
    {
        List<PieceData> result = new List<PieceData>();
        isHadPiece = false;

        List<PieceDataType> codes;
        if (!DeployDatas.TryGetValue(index, out codes))
        {
            return result;
        }

        for (int i = 0; i < codes.Count; i++)
        {
            // Stage pieces are not coloured later (only AddPiece replaces None), so they get a
            // real colour here.
            PieceData pd = PieceDataTable.ToPieceData(codes[i],
                (PieceColor)PuzzleDataManager.Instance.GetRandomPieceColor());

            if (codes[i] == PieceDataType.NoPiece
                || (pd != null && !IsOverlay(pd) && !LateAppearCounter.IsLateAppearPiece(pd)))
            {
                isHadPiece = true;
            }

            if (pd != null)
            {
                result.Add(pd);
            }
        }

        return result;
    }

    /// <summary>
    /// The first grid or warp code of the cell, else a Normal cell; a new object on every call.
    /// </summary>
    public GridData GetGridData(Vector2 index)
    {
        List<PieceDataType> codes;
        if (DeployDatas.TryGetValue(index, out codes))
        {
            for (int i = 0; i < codes.Count; i++)
            {
                GridData gd = PieceDataTable.ToGridType(codes[i]);
                if (gd.GridType != GridType.Normal)
                {
                    return gd;
                }
            }
        }

        return new GridData(GridType.Normal);
    }

    /// <summary>
    /// Sides of the cell that have a wall; empty when none.
    /// </summary>
    public List<Wall.Dir> GetWallData(Vector2 index)
    {
        List<Wall.Dir> dirs;
        if (wallDatas.TryGetValue(index, out dirs))
        {
            return dirs;
        }

        return new List<Wall.Dir>();
    }

    private static bool IsOverlay(PieceData pd)
    {
        return pd.PieceType == PieceType.Chart || pd.PieceType == PieceType.Ground
            || pd.PieceType == PieceType.SmallRock;
    }
}
