/// <summary>
/// Steps of the flow that runs when the map opens (MapUIManager.MethodOnOpenMap).
/// </summary>
public enum MethodsOnMap
{
    Tutorial,
    News,
    Story,
    CatAdventure,
    EventReward,
}
