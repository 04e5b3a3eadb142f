/// <summary>
/// Puzzle items; the values are the server's item obj_id (item_list keys "1".."4").
/// </summary>
public enum Item
{
    SkillGaugeMax = 1,
    ColorBombDeploy = 2,
    LineBombDeploy = 3,
    Shovel = 4,
}
