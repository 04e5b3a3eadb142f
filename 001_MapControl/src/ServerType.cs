/// <summary>
/// Which server the game talks to. Local (0, also an unset field) is the offline mode with sample data.
/// </summary>
public enum ServerType
{
	Local = 0,
	DebugServer,
	Beta,
	HonbanServer,
	TestFlight,
	StagingServer,
}

/// <summary>
/// Older name of the local server type.
/// </summary>
public static class SERVER_TYPE
{
	public const ServerType SERVER_TYPE_LOCAL = ServerType.Local;
}
