using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cat shop list: one row per cat the master data marks as buyable (flag_buy 1), sold out when the
/// cat is already in the player's character list.
/// </summary>
public class CatGoodsList : RowList<CatGoodsItem>
{
	protected ParameterDel<CatGoodsItem> m_OnClick;

	public void Init( ParameterDel<CatGoodsItem> onClick )
	{
		m_OnClick = onClick;
	}

	public void Setup()
	{
		ClearRows();

		DataManager dm = DataManager.Instance;
		List<CharacterList> owned = dm.IsListExist<CharacterList>() ? dm.GetDataList<CharacterList>() : new List<CharacterList>();
		foreach( MasterCharacter master in dm.GetDataList<MasterCharacter>() )
		{
			if( master.flag_buy != 1 )
				continue;

			CatGoodsItem.GoodsItemData data = new CatGoodsItem.GoodsItemData();
			data.GoodsData = master;
			data.IsSoldOut = owned.Exists( c => c.master_id == master.id );

			CatGoodsItem item = AddRow();
			item.Setup( data, m_OnClick );
		}
	}
}
