/// <summary>
/// message_check_status from the server: 0 a mail is waiting, 1 none. CantGet is the client's own
/// "bottle mail not open yet".
/// </summary>
public enum BottleMailStatus
{
	Unread = 0,
	read = 1,
	CantGet = 2,
}
