/*
 * Runs callbacks on a timeline driven by Unity's per-frame Update rather than System timers. Each
 * Add method wraps a callback in a delay, interval or per-frame entry, gives it the next ID from a
 * shared counter and appends it to one list. Update advances every live entry by Time.deltaTime
 * each frame and drops finished ones, while DeleteMethod and ClearAll remove entries early.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

/// <summary>
/// 自動で時間を指定して呼び出してくれる.
/// 一部 System.Timer や　Timer を使用しなくても動作する
/// </summary>
public class AutoTimer : StaticMonoBehaviour<AutoTimer> 
{
	/// <summary>
	/// Base entry: counts time down by Time.deltaTime only while it is above zero, so a negative
	/// start such as the endless update's -1 never changes.
	/// </summary>
	private class RMethod
	{
		public readonly int MethodID;
		protected float time;
		private readonly NoParameterDel noMethod;

		public RMethod(int methodID, float time, NoParameterDel noMethod)
		{
			this.MethodID = methodID;
			this.noMethod = noMethod;
			this.time = time;
			this.IsOver = false;
		}

		public bool IsOver { get; protected set; }

		public virtual void Update ()
		{
			if (time > 0f) {
				time -= Time.deltaTime;
			}
		}

		protected virtual void Invoke()
		{
			if(noMethod != null) noMethod();
		}
	}
	/// <summary>
	/// The check runs before the countdown, so the callback fires once, on the frame after time
	/// reaches zero; a delay of 0 fires on the first frame.
	/// </summary>
	private class DelayRMethod : RMethod
	{
		public DelayRMethod(int methodID, float time, NoParameterDel noMethod):base(methodID, time, noMethod)
		{
		}
		public override void Update ()
		{
			if (!IsOver && time <= 0f) {
				Invoke ();
				IsOver = true;
			}
			base.Update ();
		}
	}

	/// <summary>
	/// Each expiry calls the callback and reloads time with the interval, so a 2 s interval fires
	/// at about 2, 4 and 6 s. In the bool form a true result sets IsOver and the entry is dropped.
	/// </summary>
	private class IntervalRMethod : RMethod
	{
		readonly float intervalTime;
		private ReturnBoolDel boolMethod;

		public IntervalRMethod(int methodID, float _time, NoParameterDel noMethod):base(methodID, _time, noMethod)
		{
			this.intervalTime = _time;
		}
		public IntervalRMethod(int methodID, float _time, ReturnBoolDel boolMethod):base(methodID, _time, null)
		{
			this.boolMethod = boolMethod;
			this.intervalTime = _time;
		}
		public override void Update ()
		{
			if (time <= 0f) {
				if(boolMethod != null)
				{
					IsOver = boolMethod();
				}
				Invoke ();
				time = intervalTime;
			}
			base.Update ();
		}
	}

	/// <summary>
	/// Calls its callbacks every frame while time is positive, then calls onEnd and finishes on the
	/// frame it finds time at or below zero. The bool forms also end when the callback returns
	/// true, and the endless form can end only that way.
	/// </summary>
	private class UpdateRMethod : RMethod
	{
		private ReturnBoolDel boolMethod;
		
		//引数のboolを無視して止められるやつ
		private bool isInfiniteTime;
		//終わるときに呼ばれる関数
		private NoParameterDel onEnd;

		//受け取った引数のタイムで割ったやつの最大数
		float maxTime;
		//1fあたりに呼ばれる関数
		private FloatParameterDel onUpdate;
		/// <summary>
		/// Updates the R method.
		/// 0fから1fになるまでのある時間をもらい、1fあたりに関数を呼び出す
		/// </summary>
		/// <param name="methodID">Method I.</param>
		/// <param name="time">Time.</param>
		/// <param name="onUpdate">On update.</param>
		/// <param name="onEnd">On end.</param>
		public UpdateRMethod(int methodID, float time, FloatParameterDel onUpdate, NoParameterDel onEnd) : base(methodID, time, null)
		{
			this.onEnd = onEnd;
			this.maxTime = time;
			this.onUpdate = onUpdate;
		}

		public UpdateRMethod(int methodID, float time, NoParameterDel noMethod):base(methodID, time, noMethod)
		{
		}
		public UpdateRMethod(int methodID, float time, ReturnBoolDel boolMethod):base(methodID, time, null)
		{
			this.boolMethod = boolMethod;
		}
		public UpdateRMethod(int methodID, ReturnBoolDel boolMethod):base(methodID, -1f, null)
		{
			this.isInfiniteTime = true;
			this.boolMethod = boolMethod;
		}
		public override void Update ()
		{
			if (!isInfiniteTime && time <= 0f) {
				if(onEnd != null) onEnd();
				IsOver = true;
			} else {
				Invoke ();
				base.Update ();
			}
		}
		protected override void Invoke()
		{
			base.Invoke ();
			if(boolMethod != null)IsOver = boolMethod();

			// Progress is computed before this frame's countdown, so the first call gets 0; with
			// maxTime 2 and 1 s left it gets 0.5. The last call gets a value under 1, because
			// onEnd runs instead on the final frame.
			if(onUpdate != null)onUpdate(Mathf.Clamp01( 1f - time / maxTime));
		}
	}

	/// <summary>
	/// 現時点でのID（他のAutoActionMethodを使用時）
	/// </summary>
	int methodID;
	public int NowMethodCount;

	List<RMethod> rMethods = new List<RMethod>();
	
	void Update ()
	{
		NowMethodCount = rMethods.Count;
		if (NowMethodCount == 0)return;

		// Count is reread on each pass, so entries added by a callback during the loop run in the
		// same frame.
		for (int i = 0; i < rMethods.Count; i++) {
			if (!rMethods [i].IsOver)rMethods [i].Update ();
			// A callback may have called ClearAll, emptying the list mid-loop.
			if (rMethods.Count == 0)break;
			// A callback may have removed entries through DeleteMethod, leaving i past the end.
			if (i < rMethods.Count) {
				if (rMethods [i].IsOver) {
					rMethods.RemoveAt (i);
					// Step back so the entry that slid into slot i is not skipped.
					i--;
				}
			}
		}
	}
	
	/// <summary>
	/// 指定時間経過後、1回だけメソッドを呼ぶ
	/// </summary>
	/// <returns>The delay.</returns>
	/// <param name="delayTime">Delay time.</param>
	/// <param name="method">Method.</param>
	public int AddDelay(float delayTime, NoParameterDel method)
	{
		methodID ++;
		RMethod rm = new DelayRMethod (methodID, delayTime, method);
		rMethods.Add (rm);
		return methodID;
	}
	/// <summary>
	/// 指定時間後、指定されたメソッドを繰り返し呼ぶ trueで抜けられる
	/// </summary>
	/// <returns>The interval.</returns>
	/// <param name="intervalTime">Interval time.</param>
	/// <param name="method">Method.</param>
	public int AddInterval(float intervalTime, ReturnBoolDel method)
	{
		methodID ++;
		RMethod rm = new IntervalRMethod (methodID, intervalTime, method);
		rMethods.Add (rm);
		return methodID;
	}
	/// <summary>
	/// 指定時間（秒 : float）処理を行う trueで抜けられる
	/// </summary>
	/// <returns>The update.</returns>
	/// <param name="time">Time.</param>
	/// <param name="method">Method.</param>
	public int AddUpdate(float time, ReturnBoolDel method)
	{
		methodID ++;
		RMethod rm = new UpdateRMethod (methodID, time, method);
		rMethods.Add (rm);
		return methodID;
	}
	/// <summary>
	/// Echos the limit.
	/// 関数１で指定時間処理を行って、終わったら関数２を呼び出す
	/// </summary>
	/// <returns>The limit.</returns>
	/// <param name="time">Time.</param>
	/// <param name="onUpdate">On update.</param>
	/// <param name="onEnd">On end.</param>
	public int AddUpdate(float time, FloatParameterDel onUpdate, NoParameterDel onEnd)
	{
		methodID ++;
		RMethod rm = new UpdateRMethod (methodID, time, onUpdate, onEnd);
		rMethods.Add (rm);
		return methodID;
	}
	public int AddUpdate(float time, NoParameterDel method)
	{
		methodID ++;
		RMethod rm = new UpdateRMethod (methodID, time, method);
		rMethods.Add (rm);
		return methodID;
	}
	public int AddUpdate(ReturnBoolDel method)
	{
		methodID ++;
		RMethod rm = new UpdateRMethod (methodID, method);
		rMethods.Add (rm);
		return methodID;
	}


	/// <summary>
	/// 現在呼び出されているメソッドを破棄する
	/// </summary>
	/// <param name="methodID">Method I.</param>
	public void DeleteMethod(int methodID)
	{
		// Only the first matching entry is removed; an unknown or already finished ID is ignored.
		for (int i = 0; i < rMethods.Count; i++) {
			if (rMethods [i].MethodID == methodID) {
				rMethods.RemoveAt (i);
				return;
			}
		}
	}
	/// <summary>
	/// 全て破棄する
	/// </summary>
	public void ClearAll()
	{
		rMethods.Clear ();
	}

	/// <summary>
	/// Raises the destory event.
	/// </summary>
	void OnDestory()
	{
		ClearAll ();
		_instance = null;
	}
}
