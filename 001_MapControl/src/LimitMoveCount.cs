/*
 * Remaining-moves counter bound to a Text label. Add ignores counts of zero or less and clamps the
 * result to 0..maxCount (99). Sub also clamps, and Set writes the value as given. Each change
 * rewrites the label from nowCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class LimitMoveCount
{
	protected int maxCount = 99;
	
	protected int nowCount;
	
	private Text spriteNumber;
	
	public int RemainingMoveCount
	{
		get{return nowCount;}
	}

	public LimitMoveCount(int count, Text spriteNumber)
	{
		this.nowCount = count;
		this.spriteNumber = spriteNumber;
		
		this.SetToUI(this.nowCount, false);
	}

	public virtual void Add(int count = 1)
	{
		// For example, with 98 left, Add(5) gives 99, not 103.
		if (count <= 0)
			return;
		this.nowCount += count;
		this.nowCount = Mathf.Clamp(this.nowCount, 0, this.maxCount);
		
		this.SetToUI(this.nowCount);
	}

	public void Set(int count)
	{
		nowCount = count;

		this.SetToUI(this.nowCount);
	}
	
	/// <summary>
	/// 回数制限の減算
	/// </summary>
	/// <param name="isNormalSub">決められた通常の減算かどうか</param>
	/// <param name="count">goods等を使用した値</param>
	public virtual void Sub(bool isNormalSub ,int count = 1)
	{
		this.nowCount -= count;
		this.nowCount = Mathf.Clamp(this.nowCount, 0, this.maxCount);
		this.SetToUI(this.nowCount);
	}

	/// <summary>
	/// Empty here; subclasses such as LimitTime override it to run per-frame logic.
	/// </summary>
	public virtual void Update()
	{
	}

	protected virtual void SetToUI(int count, bool isAni = true)
	{
		// Writes nowCount rather than the count argument.
		this.spriteNumber.text = this.nowCount.ToString();
		
		return;
	}
}
