using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cat guide: every cat of the master data, owned or not; each Setup replaces the rows.
/// </summary>
public class CatGuideList : RowList<CatListItem>
{
	public void Setup()
	{
		ClearRows();

		DataManager dm = DataManager.Instance;
		List<CharacterList> owned = dm.IsListExist<CharacterList>() ? dm.GetDataList<CharacterList>() : new List<CharacterList>();
		foreach( MasterCharacter master in dm.GetDataList<MasterCharacter>() )
		{
			CharacterList chara = owned.Find( c => c.master_id == master.id );

			CatListItem item = AddRow();
			item.Setup( master.id, chara != null ? chara.name : master.name, chara != null );
		}
	}
}
