/*
 * Describes a stage file: its name, a count, board text and a list of rule strings.
 */
using System.Collections.Generic;

public class StageFile : ServerData
{
	public StageFile ()
	{
	}
	public string FileName {
		get;
		set;
	}

	public int Count {
		get;
		set;
	}

	public string Board {
		get;
		set;
	}

	public List<string> Rule {
		get;
		set;
	}
}
