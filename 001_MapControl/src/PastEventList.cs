using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Past events, one PastEventListItem per DataManager.PastEventDatas entry. IsOpen turns true once
/// every row has finished loading its banner.
/// </summary>
public class PastEventList : MonoBehaviour
{
	/// <summary>
	/// Row template; it stays hidden and the rows are its copies under the same parent.
	/// </summary>
	[SerializeField] protected PastEventListItem m_ItemPrefab;

	protected List<PastEventListItem> m_Items = new List<PastEventListItem>();

	public bool IsOpen
	{
		get { return !m_Items.Exists( item => item.IsBusy ); }
	}

	public void Setup( PastEventListItem.PastEventParameterDel onClick )
	{
		m_ItemPrefab.gameObject.SetActive( false );
		foreach( PastEventListItem old in m_Items )
			Destroy( old.gameObject );
		m_Items.Clear();

		List<EventInfoListData> datas = DataManager.Instance.PastEventDatas;
		if( datas == null )
			return;

		foreach( EventInfoListData data in datas )
		{
			PastEventListItem item = Instantiate( m_ItemPrefab, m_ItemPrefab.transform.parent );
			item.gameObject.SetActive( true );
			item.Setup( data, onClick );
			m_Items.Add( item );
		}
	}
}
