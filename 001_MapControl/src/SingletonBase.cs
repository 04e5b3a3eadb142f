
/// <summary>
/// One instance of a plain class, made on first use.
/// </summary>
public class SingletonBase<T> where T : class, new()
{
	private static T instance;

	public static T Instance()
	{
		if (instance == null)
		{
			instance = new T();
		}
		return instance;
	}
}
