/// <summary>
/// Enemy skill kind; EnemySkillLogicBase.CreateSkill turns every type but PieceChange into an
/// attack.
/// </summary>
public enum EnemySkillType
{
    Attack,
    PieceChange,
}
