using System.Collections.Generic;

/// <summary>
/// Tutorial status as a list of ints; status is null until set.
/// </summary>
public class TutorialStatusData : ServerData
{
	public TutorialStatusData ()
	{
	}
	public List<int> status{ get; set; }
}
