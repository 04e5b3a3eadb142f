using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list whose rows are copies of a hidden row template, placed under the template's parent; each setup
/// replaces the rows.
/// </summary>
public class RowList<TItem> : MonoBehaviour where TItem : Component
{
	/// <summary>
	/// Row template; it stays hidden and the rows are its copies under the same parent.
	/// </summary>
	[SerializeField] protected TItem m_ItemPrefab;

	protected List<TItem> m_Items = new List<TItem>();

	/// <summary>
	/// Hides the template and removes the rows of the last setup.
	/// </summary>
	protected void ClearRows()
	{
		m_ItemPrefab.gameObject.SetActive( false );
		foreach( TItem old in m_Items )
			Destroy( old.gameObject );
		m_Items.Clear();
	}

	/// <summary>
	/// A new shown row at the end of the list.
	/// </summary>
	protected TItem AddRow()
	{
		TItem item = Instantiate( m_ItemPrefab, m_ItemPrefab.transform.parent );
		item.gameObject.SetActive( true );
		m_Items.Add( item );
		return item;
	}
}
