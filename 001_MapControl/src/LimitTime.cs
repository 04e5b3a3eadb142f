/*
 * Turns the move counter into a countdown timer. LimitTime reuses nowCount as the seconds left,
 * with a cap of 999, and shows them as minutes and seconds. It starts paused and listens for
 * OnGamePauseEventArgs; unpausing resets lastTime, so paused time is not counted. Update takes one
 * second at a time and sends OnTimeOverEventArgs when the count reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnGamePauseEventArgs : System.EventArgs
{
	public OnGamePauseEventArgs(bool isPause)
	{
		this.IsPause = isPause;
	}

	public bool IsPause
	{
		private set;
		get;
	}
}

public class LimitTime : LimitMoveCount{

	/// <summary>
	/// Mobile builds use unscaled time, while other platforms use the time since the level loaded.
	/// </summary>
	static private float GetNowTime()
	{
		if (Application.isMobilePlatform)
			return Time.unscaledTime;
		return Time.timeSinceLevelLoad;
	}

	UnityEngine.UI.Text text;
	float lastTime;
	bool isPause = true;
	
	/// <summary>
	/// The base constructor calls SetToUI before this.text is set. The override then sees a null
	/// text and returns, and the initial time is shown by the call below.
	/// </summary>
	public LimitTime(int second, UnityEngine.UI.Text text) : base(second, null)
	{
		this.maxCount = 999;
		this.text = text;

		SetToUI(second);

		EventManager.Instance.AddListener<OnGamePauseEventArgs>(OnGamePauseEvent);
	}

	protected override void SetToUI(int count, bool isAni = true)
	{
		if (this.text == null)
			return;

		// For example, 125 seconds gives min 2 and sec 5, shown as 2:05.
		int min = (int)(RemainingMoveCount / 60f);
		int sec = (int)(RemainingMoveCount % 60f);
		text.text = min + ":" + (sec < 10 ? "0" + sec : "" + sec);
	}

	public override void Update()
	{
		if (isPause)
			return;
        if (nowCount > 0)
        {            
            // lastTime is reset to the current time, not advanced by one second, so at most one
            // second is taken per frame.
            if (GetNowTime() - lastTime >= 1)
            {
                nowCount--;
                SetToUI(nowCount);
                lastTime = GetNowTime();
            }
            	
        	// The event is sent on the tick that reaches zero; later frames go to the else branch,
        	// so it is not sent again while the count stays at zero.
        	if (nowCount <= 0) {
				EventManager.Instance.Sent(new OnTimeOverEventArgs());
        	}
        }
		else
		{
			nowCount = 0;
		}        
    }

	public override void Sub(bool isNormalSub, int count = 1)
	{
		// Normal per-move subtraction is ignored, so only subtractions made with isNormalSub false
		// remove seconds.
		if (isNormalSub == false)
		{
			base.Sub(isNormalSub, count);
		}
	}

	void OnGamePauseEvent(OnGamePauseEventArgs e)
	{
		isPause = e.IsPause;
		if (!isPause)
			lastTime = GetNowTime();
	}
	
}

public class OnTimeOverEventArgs : System.EventArgs
{
}
