/// <summary>
/// A character skill (set in the inspector on PuzzleTester).
/// </summary>
[System.Serializable]
public class SkillData
{
    public SkillType Type;
    public string Name;
    /// <summary>
    /// Points that fill the skill gauge.
    /// </summary>
    public int SkillGauge;
    /// <summary>
    /// Lines or pieces the skill works on.
    /// </summary>
    public int Param1;
}

public enum SkillType
{
    StripeDelete,
    BorderDelete,
    ColorDelete,
    LineBombCreate,
    WrappingBombCreate,
    ColorBombCreate,
}
