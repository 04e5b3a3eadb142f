using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cat guide: every cat of the master data, owned or not; each Setup replaces the rows.
/// </summary>
public class CatGuideList : MonoBehaviour
{
	/// <summary>
	/// Row template; it stays hidden and the rows are its copies under the same parent.
	/// </summary>
	[SerializeField] protected CatListItem m_ItemPrefab;

	protected List<CatListItem> m_Items = new List<CatListItem>();

	public void Setup()
	{
		m_ItemPrefab.gameObject.SetActive( false );
		foreach( CatListItem old in m_Items )
			Destroy( old.gameObject );
		m_Items.Clear();

		DataManager dm = DataManager.Instance;
		List<CharacterList> owned = dm.IsListExist<CharacterList>() ? dm.GetDataList<CharacterList>() : new List<CharacterList>();
		foreach( MasterCharacter master in dm.GetDataList<MasterCharacter>() )
		{
			CharacterList chara = owned.Find( c => c.master_id == master.id );

			CatListItem item = Instantiate( m_ItemPrefab, m_ItemPrefab.transform.parent );
			item.gameObject.SetActive( true );
			item.Setup( master.id, chara != null ? chara.name : master.name, chara != null );
			m_Items.Add( item );
		}
	}
}
