using UnityEngine;

/// <summary>
/// A chart of a higher level waiting for its cell until the charts of the level below are gone.
/// </summary>
public class ChartWaitData
{
    public Vector2 Index { get; private set; }
    public ChartPieceData Data { get; private set; }

    public ChartWaitData(Vector2 index, PieceData data)
    {
        Index = index;
        Data = data as ChartPieceData;
    }
}
