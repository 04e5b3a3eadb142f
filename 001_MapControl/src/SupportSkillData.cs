/// <summary>
/// A support skill (set in the inspector on PuzzleTester); the parameters' meaning depends on the
/// type (SupSkillItemDeploy, SupSkillBombDeploy).
/// </summary>
[System.Serializable]
public class SupportSkillData
{
    public SupportSkillType Type;
    public int Param1;
    public int Param2;
    public int Param3;
}

public enum SupportSkillType
{
    ItemDeploy,
    BombDeploy,
}
