/*
 * Damage number popup. Show writes the value, activates the object, plays the HpDamgeText
 * animation and starts a fresh 1.2-second Countdown whose end calls Hide. Update ticks that
 * countdown only while the object is active. A new Show replaces the timer, so repeated hits
 * restart the display time.
 */
using UnityEngine;

public class HpDamgeText : MonoBehaviour {

	[SerializeField]
	SpriteNumber text;

	[SerializeField]
	Animator _Animator;

	private Countdown showTimer;
	private float showMaxTime = 1.2f;

	private int nowTextValue = 0;
	
	// Use this for initialization
	public void Init () {
		Hide();
	}

	public void Hide()
	{
		nowTextValue = 0;
		this.gameObject.SetActive(false);
	}

	public void Show(int damage)
	{
		text.SetValue(damage);
		nowTextValue = damage;
		this.gameObject.SetActive(true);

		//表示時間によって
		//補給の待ち時間を設定しても意味がないので紐づけない
		//これだって表記がでっかくなる予定だから早くなくなったら困る
		showTimer = new Countdown(showMaxTime, ShowTimerEnd);
		showTimer.Start(true);

		_Animator.Play("HpDamgeText");
	}

	private void ShowTimerEnd()
	{
		Hide();
	}

	// Update is called once per frame
	void Update () {
	
		if (showTimer !=null)
		{
			showTimer.Update();
		}
	}
}
