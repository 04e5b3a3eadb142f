/// <summary>
/// Empty subclass of OutputAll that each data class in these files derives from.
/// </summary>
public class ServerData : OutputAll
{
	public ServerData ()
	{
	}
}
