/*
 * Lists past events and opens the chosen one in the event window after this window's close
 * animation. On open the window is marked as waiting for data, and a coroutine polls the list
 * every 0.1 seconds until it reports open, then signals that the data has arrived; FinishSetting
 * sends the same signal directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PastEventWindow : WindowBase
{
	[SerializeField]
	protected PastEventList m_PastEventList;

	protected NoParameterDel CallbackAniEnd;

	protected override void OnOpenBeforeAni (WindowParameter p)
	{
		base.OnOpenBeforeAni (p);

		m_PastEventList.Setup (ClickItem);

		// The polling coroutine ends this wait once the list reports open.
		isWaitingData = true;
		StartCoroutine (CheckOpen ());
	}

	IEnumerator CheckOpen(){
		while (!m_PastEventList.IsOpen) {
			yield return new WaitForSeconds (0.1f);
		}

		OnReceiveDataFromServer ();
	}

	public void OnClick_Close ()
	{
		CloseWindow ();
	}

	private void ClickItem (EventInfoListData data)
	{
		// Status 3 does nothing, 0 opens the event as locked and 2 as unlocked; any other value is
		// ignored.
		if (data.play_status == 3) {
			return;
		}

		if (data.play_status == 0) {
			OpenLockEvent (data);
		}

		if (data.play_status == 2) {
			OpenUnlockEvent (data);
		}
	}

	private void OpenUnlockEvent (EventInfoListData data)
	{
		// The event is opened after the close animation, as a past event with locking turned off;
		// OpenLockEvent differs only in turning it on.
		CallbackAniEnd = () => {
			var para = new ToBigEventWindowPara (EventState.PastEvent, false);
			MapUIManager.Instance.OpenEventWindow (data, para);

		};
		CloseWindow ();
	}

	private void OpenLockEvent (EventInfoListData data)
	{
		CallbackAniEnd = () => {
			var para = new ToBigEventWindowPara (EventState.PastEvent, true);
			MapUIManager.Instance.OpenEventWindow (data, para);
		};
		CloseWindow (); 
	}

	public override void OnCloseAniEnd ()
	{
		// The chosen event opens before the base close handling runs.
		if (CallbackAniEnd != null) {
			CallbackAniEnd ();
		}

		base.OnCloseAniEnd ();
	}

	public void FinishSetting ()
	{
		OnReceiveDataFromServer ();
	}
}
