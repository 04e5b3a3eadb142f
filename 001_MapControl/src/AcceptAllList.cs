using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewards received by "receive all", one row each; each Setup replaces the rows.
/// </summary>
public class AcceptAllList : RowList<AcceptAllListItem>
{
    public void Setup(List<ObjData> objs)
    {
        ClearRows();

        foreach (ObjData obj in objs)
        {
            AcceptAllListItem item = AddRow();
            item.Setup(obj);
        }
    }
}
