using UnityEngine;

/// <summary>
/// An island area (MasterArea) and how far the player has come in it; its map objects take their
/// tint from it and react to taps only while it is being unlocked or played.
/// </summary>
public class Area
{
    public enum Status
    {
        Locked,
        NowInUnlocking,
        NowPlaying,
        Cleared,
    }

    private static readonly Color LockedColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    public MasterArea MData { get; private set; }
    public Status NowStatus { get; set; }

    public Area(MasterArea data, Status status)
    {
        MData = data;
        NowStatus = status;
    }

    /// <summary>
    /// Locked areas are greyed, every other status shows its own colours.
    /// </summary>
    public Color GetColor()
    {
        return NowStatus == Status.Locked ? LockedColor : Color.white;
    }
}
