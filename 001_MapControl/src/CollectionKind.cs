/// <summary>
/// Kind of a collection entry, as MasterCollection.kind; the collection window's tab buttons pass 1
/// and 2.
/// </summary>
public enum CollectionKind
{
	None = 0,
	Batch = 1,
	Treasure = 2,
}
