/*
 * Keeps reusable objects in two sets: live ones keyed by an integer ID and idle ones waiting for
 * reuse. GetNewOne takes the oldest idle object or makes one through the factory, restarts it and
 * files it under the new ID. Release moves an object back to idle, and ClearAll destroys both
 * sets.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ICachePool
{
	void Initialize ();

	void Restart ();

	void Release ();

	void Destroy ();

	int ID { get; set; }
}


public class CachePool {

	public delegate ICachePool GetNewDel();
	GetNewDel getNew;
	
	Dictionary<int, ICachePool> lives = new Dictionary<int, ICachePool>();
	List<ICachePool> idles = new List<ICachePool>();

	public CachePool(GetNewDel getNew)
	{
		this.getNew = getNew;
	}

	public bool ContainsKey(int id)
	{
		return lives.ContainsKey(id);
	}
	public ICachePool Get(int id)
	{
		return lives [id];
	}
	
	public void Release(int id)
	{
		if (lives.ContainsKey(id))
		{
			ICachePool p;
			p = lives[id];
			p.Release();
			lives.Remove(id);
			
			idles.Add(p);
		}
	}
	
	public ICachePool GetNewOne(int newID)
	{	
		ICachePool pool = null;
		if (idles.Count > 0)
		{
			pool = idles[0];
			idles.RemoveAt(0);
		}
		else
			pool = getNew();
		
		pool.Restart();
		
		pool.ID = newID;
		
		// Dictionary.Add throws on an ID that is already live, after the object has already left
		// the idle list.
		lives.Add(newID, pool);

		return pool;
	}
	
	public void ClearAll()
	{
		for (int i = 0; i < idles.Count; i++) if (idles [i] != null)
				idles [i].Destroy ();

		idles.Clear();

		foreach (KeyValuePair<int, ICachePool> s in lives) if (s.Value != null)
				s.Value.Destroy ();

		lives.Clear();
	}
}
