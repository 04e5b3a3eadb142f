/// <summary>
/// Holds only image_path_root from the title setup reply.
/// </summary>
public class TitleInitData : ServerData
{
	public TitleInitData ()
	{
	}
	public string image_path_root {
		get;
		set;
	}
}
