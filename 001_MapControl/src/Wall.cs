/*
 * Places a wall sprite on one edge of a board cell.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
    public enum Dir
    {
        Right,
        Left,
        Up,
        Down,
    }
    [SerializeField]
    GameObject sprite;
    /// <summary>
    /// Offsets the wall half a cell width from the cell centre toward dir, for example 0.5 for a
    /// width of 1. Up and Down also rotate it 270 degrees about z; Right and Left leave the current
    /// rotation unchanged.
    /// </summary>
    public void Init(Vector2 index, Dir dir)
    {
        name = "wall <" + index.x + "," + index.y + "> dir : " + dir;
        float wallSize = PuzzlePanel.PieceUnitSize.x * 0.5f;
        Vector3 originPos = PuzzlePanel.IndexToLocalPos(index);
        if (dir == Dir.Right) transform.localPosition = originPos + new Vector3(wallSize, 0, 0);
        else if (dir == Dir.Left) transform.localPosition = originPos + new Vector3(-wallSize, 0, 0);
        else if (dir == Dir.Up)
        {
            transform.localPosition = originPos + new Vector3(0, wallSize, 0);
            transform.rotation = Quaternion.Euler(0, 0, 270);
        }
        else if (dir == Dir.Down)
        {
            transform.localPosition = originPos + new Vector3(0, -wallSize, 0);
            transform.rotation = Quaternion.Euler(0, 0, 270);
        }
    }
}
