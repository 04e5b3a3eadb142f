using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collection list of one kind: every master entry of that kind, owned when the cached
/// collection_list holds it (collection_unique_id = MasterCollection.id). A row opens the detail
/// window.
/// </summary>
public class CollectionList : RowList<CollectionListItem>
{
	public void SetupList( CollectionKind kind )
	{
		ClearRows();

		DataManager dm = DataManager.Instance;
		List<CollectionListData> owned = dm.IsListExist<CollectionListData>() ? dm.GetDataList<CollectionListData>() : new List<CollectionListData>();
		foreach( MasterCollection master in dm.GetDataList<MasterCollection>() )
		{
			if( master.kind != (int)kind )
				continue;

			CollectionListItem item = AddRow();
			item.Setup( new CollectionListItemData( master, owned.Find( c => c.collection_unique_id == master.id ) ), OnClickItem );
		}
	}

	private void OnClickItem( CollectionListItem item )
	{
		CollectionListItemData data = item.Data;
		// The detail window calls this after each successful set or unset: only one badge is set at
		// a time.
		NoParameterDel refresh = () =>
		{
			bool isSet = !data.isSet;
			foreach( CollectionListItem row in m_Items )
			{
				row.Data.isSet = false;
			}
			data.isSet = isSet;
			foreach( CollectionListItem row in m_Items )
			{
				row.SetupUI();
			}
		};
		MapUIManager.Instance.Open<CollectionDetailWindow>( new ToCollectionDetailWindowPara( data, refresh ) );
	}
}
