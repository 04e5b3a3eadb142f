/// <summary>
/// MasterStage.category.
/// </summary>
public enum StageKind
{
    Main = 1,
}
