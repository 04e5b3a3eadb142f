/// <summary>
/// Owned item record; ItemType reads obj_id as an Item enum value.
/// </summary>
public class PlayerItem : ServerData
{
	public Item ItemType {
		get { return (Item)this.obj_id; }
	}
	public int obj_id { get; set; }
	public int obj_value { get; set; }
	public int item_type { get; set; }
}
