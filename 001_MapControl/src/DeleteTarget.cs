/// <summary>
/// What a clear mission counts. Normal_Color01..06 are 0..5: ClearMission casts colour indices
/// to and from them.
/// </summary>
public enum DeleteTarget
{
    Normal_Color01 = 0,
    Normal_Color02 = 1,
    Normal_Color03 = 2,
    Normal_Color04 = 3,
    Normal_Color05 = 4,
    Normal_Color06 = 5,
    Chart,
    AdvancedChart,
    BlueChart,
    Key,
    Statue,
    Score,
}
