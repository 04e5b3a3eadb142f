using UnityEngine;

/// <summary>
/// One tile of the map grid (Map.LoadAllPiece): a copy of the template placed under the map and
/// named "sprite#x_y", the name Map and MergeMesh look for.
/// </summary>
public class MapPiece
{
    public Vector2 Index { get; private set; }

    public MapPiece(Map map, Vector2 index, Vector3 pos, GameObject template)
    {
        Index = index;
        GameObject tile = Object.Instantiate(template);
        tile.transform.SetParent(map.transform);
        tile.transform.localPosition = pos;
        tile.name = "sprite#" + index.x + "_" + index.y;
        tile.SetActive(true);
    }
}
