using UnityEngine;

/// <summary>
/// One instance in the open scene: the one placed in the scene where there is one, else one made on first
/// use; it goes with the scene. Initialize runs once, before the first use; Release when it is destroyed.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	protected static T instance;
	private bool isInitialized;

	public static T GetInstance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<T>();
			if (instance == null)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			instance.Setup();
		}
		return instance;
	}

	protected virtual void Awake()
	{
		if (instance == null)
		{
			instance = (T)this;
		}
		if (instance == this)
		{
			Setup();
		}
	}

	protected virtual void Setup()
	{
		if (isInitialized) return;
		isInitialized = true;
		Initialize();
	}

	protected virtual void Initialize()
	{
	}

	protected virtual void Release()
	{
	}

	protected virtual void OnDestroy()
	{
		if (instance == this)
		{
			Release();
			instance = null;
		}
	}
}
