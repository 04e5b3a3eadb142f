/// <summary>
/// The player's character on the map: it walks to the map object the player taps.
/// </summary>
public class MapPlayer
{
    public Character Character { get; private set; }

    public MapPlayer(Character character)
    {
        Character = character;
    }

    public void OnClickMapObj(MapObj m)
    {
        Character.MoveTo(m.transform.position);
    }
}
