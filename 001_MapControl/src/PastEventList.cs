using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Past events, one PastEventListItem per DataManager.PastEventDatas entry. IsOpen turns true once
/// every row has finished loading its banner.
/// </summary>
public class PastEventList : RowList<PastEventListItem>
{
	public bool IsOpen
	{
		get { return !m_Items.Exists( item => item.IsBusy ); }
	}

	public void Setup( PastEventListItem.PastEventParameterDel onClick )
	{
		ClearRows();

		List<EventInfoListData> datas = DataManager.Instance.PastEventDatas;
		if( datas == null )
			return;

		foreach( EventInfoListData data in datas )
		{
			PastEventListItem item = AddRow();
			item.Setup( data, onClick );
		}
	}
}
