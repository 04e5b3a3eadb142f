/// <summary>
/// Server record holding three integer values: obj_kind, obj_id and obj_value.
/// </summary>
public class BottleMailData : ServerData{

	public int obj_kind {
		get;
		set;
	}
	public int obj_id {
		get;
		set;
	}
public int obj_value {
		get;
		set;
	}

}
