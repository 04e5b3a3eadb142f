/// <summary>
/// Base for data objects that hand out copies of themselves.
/// </summary>
public class Cloneable
{
    /// <summary>
    /// Field by field copy; reference fields (e.g. EnemyData.SkillData) are shared with the
    /// original.
    /// </summary>
    public T Clone<T>() where T : Cloneable
    {
        return (T)MemberwiseClone();
    }
}
