/*
 * Holds a ranking result: a count, the all list of RankingData rows, and my, a single row.
 */
using System.Collections.Generic;

public class RankingSetEventData : ServerData
{
	public RankingSetEventData ()
	{
	}

	public int count {
		get;
		set;
	}
	public List<RankingData> all {
		get;
		set;
	}
	public RankingData my {
		get;
		set;
	}
}

/// <summary>
/// One row type serves both all and my; no property is validated.
/// </summary>
public class RankingData
{

	public RankingData ()
	{
	}

	public int rank {
		get;
		set;
	}
	public int user_id {
		get;
		set;
	}
	public string crypted_user_id {
		get;
		set;
	}
	public string name {
		get;
		set;
	}
	public int score {
		get;
		set;
	}
	public int canbatch_id {
		get;
		set;
	}
	public string sns_url {
		get;
		set;
	}
}
