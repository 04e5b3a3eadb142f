/// <summary>
/// Event kind: the tens digit of EventInfoListData.type (type 12 is a big event).
/// </summary>
public enum EventType
{
	None = 0,
	BigEvent = 1,
	SmallEvent = 2,
	Ranking = 3,
}

/// <summary>
/// What the player can do with an event now. Open and FirstNotification are also play_status
/// values the server sends for current events.
/// </summary>
public enum CurrentEventState
{
	Close = 0,
	Open = 1,
	OnlyInfo = 2,
	FirstNotification = 3,
}

/// <summary>
/// play_status values that keep an event open whatever its dates.
/// </summary>
public enum EventPlayStatus
{
	ALWAYS_OPEN = 1,
	EVEN_OUT_OF_TERM = 3,
}

/// <summary>
/// play_status of an event in the list: 1 and 3 are current, 2 and 4 past.
/// </summary>
public enum PlayStatus
{
	During = 1,
	Expired = 2,
	BeforeStart = 3,
	Until = 4,
}
