/// <summary>
/// Flies to a part of the puzzle HUD (PuzzleMainWindow).
/// </summary>
public class FlyToUIEffect : FlyToEffectBase
{
    public enum Type
    {
        HpItem,
        Key,
        SkillItem,
        MoveCountItem
    }

    public void SetTarget(Type type, NoParameterDel onArrive)
    {
        // The targets are read from the current puzzle HUD, so PuzzleUIManager.Instance.Main has
        // to be set when this is called.
        PuzzleMainWindow main = PuzzleUIManager.Instance.Main;
        switch (type)
        {
            case Type.HpItem:
                SetTarget(main.GetPlayerHpUIPos(), onArrive);
                break;
            case Type.Key:
                SetTarget(main.GetMissionViewPos(), onArrive);
                break;
            case Type.SkillItem:
                SetTarget(main.GetGaugePos(), onArrive);
                break;
            // MoveCountItem, and any value not listed above, flies to the move count display.
            default:
                SetTarget(main.GetMoveCountUIPos(), onArrive);
                break;
        }
    }
}
