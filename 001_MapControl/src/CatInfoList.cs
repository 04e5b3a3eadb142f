using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of the player's cats; each Setup replaces the rows.
/// </summary>
public class CatInfoList : RowList<CatListItem>
{
    public void Setup(List<CharacterList> owned)
    {
        ClearRows();

        foreach (CharacterList chara in owned)
        {
            CatListItem item = AddRow();
            item.Setup(chara.master_id, chara.name, true);
        }
    }
}
