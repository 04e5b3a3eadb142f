/*
 * HP bar with a delayed trailing red bar. AddHp changes nowHp at once, clamped to between 0 and
 * max. Update moves the fill toward nowHp by 20% of the gap each frame, and each size update made
 * while the red bar is idle schedules a one-second delay before the red bar starts following at
 * 15% per frame. Both bars snap once within 0.01. For example, going from 100 to 50, the fill
 * shows 90, 82, 75.6 over the first three frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPBar : MonoBehaviour {

	[SerializeField]
	private Image redBar;

	Image bar;

	float maxHp;
	float nowHp;

	float viewHp;
	float viewRedHp;
	bool isUpdateRedBar = false;

	public float NowHp { get { return nowHp; } }
	public float MaxHp { get { return maxHp; } }
	public bool IsHpZero { get { return nowHp <= 0 ? true : false ; } }

	public void Init(float maxHp)
	{
		this.maxHp = maxHp;
		nowHp = this.maxHp;

		viewHp = nowHp;
		viewRedHp = nowHp;

		bar = GetComponent<Image>();
		UpdateImageSize();
		UpdateRedBar();
	}

	void Update()
	{
		if (viewHp != nowHp)
		{
			//現在量へ近づいていく
			viewHp = Mathf.Lerp(viewHp, nowHp, 0.2f);
			// Lerp alone would approach the target without ever landing on it, so the value snaps
			// once it is close.
			if (Mathf.Abs(viewHp - nowHp) < 0.01f)
			{
				viewHp = nowHp;
				isUpdateRedBar = false;
			}

			UpdateImageSize();
		}

		if (isUpdateRedBar)
		{
			UpdateRedBar();
		}
	}

	public void AddHp(float _value)
	{
		nowHp += _value;
		nowHp = Mathf.Clamp(nowHp, 0, maxHp);
	}

	/// <summary>
	/// 画像のサイズを更新する
	/// </summary>
	private void UpdateImageSize()
	{
		float ratio = viewHp / maxHp;
		bar.fillAmount = ratio;

		// While the red bar is idle, each size update queues another one-second delay. The red bar
		// therefore starts about a second after the fill begins to move.
		if (!isUpdateRedBar)
		{
			StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(1, delegate{
				isUpdateRedBar = true;
			});
		}
	}

	private void UpdateRedBar()
	{
		//現在量へ近づいていく
		viewRedHp = Mathf.Lerp(viewRedHp, nowHp, 0.15f);

		float ratio = viewRedHp / maxHp;		
		redBar.fillAmount = ratio;

		if (Mathf.Abs(viewRedHp - nowHp) < 0.01f)
		{
			viewRedHp = nowHp;
			isUpdateRedBar = false;
		}

	}
}
