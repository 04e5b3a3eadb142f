/// <summary>
/// One collection entry as the collection list shows it: the master record joined with the
/// player's record of it, if any. ID is the master id (icon id and the canbatch_id sent to the
/// server).
/// </summary>
public class CollectionListItemData
{
	public int ID;
	public bool isOwner;
	public bool isSet;
	public CollectionKind kind;
	public MasterCollection masterData;

	public CollectionListItemData( MasterCollection master, CollectionListData owned )
	{
		masterData = master;
		ID = master.id;
		kind = (CollectionKind)master.kind;
		isOwner = owned != null;
		isSet = owned != null && owned.is_set;
	}
}
