using UnityEngine;

/// <summary>
/// A helper component reached through a static: Instance makes a hidden object for it on first use, kept
/// across scenes so that pending calls outlive a scene change; instance only reads it. A destroyed
/// instance counts as none.
/// </summary>
public class StaticMonoBehaviour<T> : MonoBehaviour where T : StaticMonoBehaviour<T>
{
	protected static T _instance;

	protected static T instance
	{
		get { return _instance; }
	}

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				go.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		if (_instance == null)
		{
			_instance = (T)this;
		}
	}
}
