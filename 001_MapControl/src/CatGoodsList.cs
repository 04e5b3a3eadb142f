using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cat shop list: one row per cat the master data marks as buyable (flag_buy 1), sold out when the
/// cat is already in the player's character list.
/// </summary>
public class CatGoodsList : MonoBehaviour
{
	/// <summary>
	/// Row template; it stays hidden and the rows are its copies under the same parent.
	/// </summary>
	[SerializeField] protected CatGoodsItem m_ItemPrefab;

	protected List<CatGoodsItem> m_Items = new List<CatGoodsItem>();
	protected ParameterDel<CatGoodsItem> m_OnClick;

	public void Init( ParameterDel<CatGoodsItem> onClick )
	{
		m_OnClick = onClick;
	}

	public void Setup()
	{
		m_ItemPrefab.gameObject.SetActive( false );
		foreach( CatGoodsItem old in m_Items )
			Destroy( old.gameObject );
		m_Items.Clear();

		DataManager dm = DataManager.Instance;
		List<CharacterList> owned = dm.IsListExist<CharacterList>() ? dm.GetDataList<CharacterList>() : new List<CharacterList>();
		foreach( MasterCharacter master in dm.GetDataList<MasterCharacter>() )
		{
			if( master.flag_buy != 1 )
				continue;

			CatGoodsItem.GoodsItemData data = new CatGoodsItem.GoodsItemData();
			data.GoodsData = master;
			data.IsSoldOut = owned.Exists( c => c.master_id == master.id );

			CatGoodsItem item = Instantiate( m_ItemPrefab, m_ItemPrefab.transform.parent );
			item.gameObject.SetActive( true );
			item.Setup( data, m_OnClick );
			m_Items.Add( item );
		}
	}
}
