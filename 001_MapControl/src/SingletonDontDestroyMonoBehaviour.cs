using UnityEngine;

/// <summary>
/// One instance for the whole game, kept across scenes. The instance placed in a scene is used where there
/// is one (its inspector values and sibling components come with it); otherwise one is made on first use.
/// A later copy (a scene entered again) destroys itself.
/// </summary>
public class SingletonDontDestroyMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : SingletonDontDestroyMonoBehaviour<T>
{
	public static T Instance
	{
		get { return GetInstance(); }
	}

	protected override void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		base.Awake();
	}

	protected override void Setup()
	{
		DontDestroyOnLoad(gameObject);
		base.Setup();
	}
}
