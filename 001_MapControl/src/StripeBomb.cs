using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Striped bomb: clears its column, as BorderBomb clears its row.
/// </summary>
public class StripeBomb : BorderBomb
{
    protected override void SetDeleteList()
    {
        deleteList = new List<List<Vector2>>();
        deleteList.Add(new List<Vector2>());
        deleteList.Add(new List<Vector2>());

        // Two arms from the bomb, down and up.
        for (int i = 0; i < piecePool.StageData.RowCount; i++)
        {
            if (Index.y - i >= 0) deleteList[0].Add(new Vector2(Index.x, Index.y - i));
            if (Index.y + i < piecePool.StageData.RowCount) deleteList[1].Add(new Vector2(Index.x, Index.y + i));
        }
    }
}
