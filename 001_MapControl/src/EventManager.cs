using System;
using System.Collections.Generic;

public delegate void EventDel<T>(T e);

/// <summary>
/// Sends an event to every listener of exactly its type, at once, in the order they were added.
/// A listener is added once however often it is added; removing an unknown one does nothing. Listeners on
/// destroyed objects are skipped.
/// </summary>
public class EventManager
{
	public static readonly EventManager Instance = new EventManager();

	private readonly Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>>();

	public void AddListener<T>(EventDel<T> handler) where T : EventArgs
	{
		List<Delegate> list;
		if (!listeners.TryGetValue(typeof(T), out list))
		{
			list = new List<Delegate>();
			listeners.Add(typeof(T), list);
		}
		if (!list.Contains(handler))
		{
			list.Add(handler);
		}
	}

	public void RemoveListener<T>(EventDel<T> handler) where T : EventArgs
	{
		List<Delegate> list;
		if (listeners.TryGetValue(typeof(T), out list))
		{
			list.Remove(handler);
		}
	}

	public void Sent<T>(T e) where T : EventArgs
	{
		List<Delegate> list;
		if (!listeners.TryGetValue(typeof(T), out list)) return;
		foreach (Delegate d in list.ToArray())
		{
			UnityEngine.Object target = d.Target as UnityEngine.Object;
			if (d.Target is UnityEngine.Object && target == null)
			{
				list.Remove(d);
				continue;
			}
			((EventDel<T>)d)(e);
		}
	}

	public void ClearAll()
	{
		listeners.Clear();
	}
}
