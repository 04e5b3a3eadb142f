/// <summary>
/// Server record for one collection entry of a user, with kind, new flag, date strings and a set
/// flag.
/// </summary>
public class CollectionListData : ServerData{
	
	public int user_id {
		get;
		set;
	}
	public int collection_unique_id {
		get;
		set;
	}
	public int kind {
		get;
		set;
	}
	public int new_flag {
		get;
		set;
	}
	public string insert_date {
		get;
		set;
	}
	public string update_date {
		get;
		set;
	}
	public bool is_set {
		get;
		set;
	}

}
