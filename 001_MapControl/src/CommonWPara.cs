/*
 * Carries the window type, title and message that CommonWindow reads when it opens.
 */
using UnityEngine;

public class CommonWPara : WindowParameter {
	
	public CommonWindow.Type CType;

	public string Title;

	public string Message;
}
