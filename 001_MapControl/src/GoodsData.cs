/// <summary>
/// Plain server record with three integer properties: kind, id and prise.
/// </summary>
public class GoodsData : ServerData {

	public int kind {
		get;
		set;
	}
    public int id
    {
        get;
        set;
    }
    public int prise
    {
        get;
        set;
    }
}
