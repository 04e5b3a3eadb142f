/// <summary>
/// Tab of the present window; the numbers are the tab buttons' arguments and their index in
/// btnChangeState.
/// </summary>
public enum PresentWindowState
{
	ACCEPT = 0,
	RECEIVED = 1,
}
