/*
 * Spawns wall objects on grid cells and records, in a symmetric map, which pairs of cells are
 * separated by walls. Add stores the wall data, creates one Wall per direction and registers the
 * blocked pair. IsBlock answers whether movement between two cells is stopped. Besides the
 * straight neighbour pair, a new wall also blocks diagonal pairs when an adjacent wall already
 * recorded closes that corner.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallManager
{
    private Transform gridParent;
    private List<Wall> wallObjs = new List<Wall>();
    private List<WallData> wallDatas = new List<WallData>();

    /// <summary>
    /// Maps each cell to the cells it cannot reach; every pair is stored in both directions.
    /// </summary>
    private Dictionary<Vector2, Dictionary<Vector2, bool>> blockDictionary;

    public WallManager(Transform gridParent)
    {
        this.gridParent = gridParent;
        blockDictionary = new Dictionary<Vector2, Dictionary<Vector2, bool>>(new DictionaryIntComparers());
    }

    /// <summary>
    /// Each direction becomes its own Wall object and its own blocked pair.
    /// </summary>
    public void Add(Vector2 index, List<Wall.Dir> wd)
    {
        wallDatas.Add(new WallData(index, wd));
        foreach (var item in wd)
        {
            var wall = ResourcesLoader.Instance.GetGameObject<Wall>("Wall", gridParent);
            wall.Init(index, item);
            wallObjs.Add(wall);
            AddToBlockDictionary(index, item);
        }
    }

    /// <summary>
    /// 是否被障礙物阻擋
    /// </summary>
    public bool IsBlock(Vector2 start, Vector2 to)
    {
        // Checks both orderings, although AddToBlockDictionary already stores each pair both ways.
        if (blockDictionary.ContainsKey(start))
        {
            if (blockDictionary[start].ContainsKey(to))
            {
                return true;
            }
        }
        if (blockDictionary.ContainsKey(to))
        {
            if (blockDictionary[to].ContainsKey(start))
            {
                return true;
            }
        }
        return false;
    }

    private Vector2 GetNextIndex(Vector2 start, Wall.Dir dir)
    {
        switch (dir)
        {
            case Wall.Dir.Right:
                return start + new Vector2(1, 0);
            case Wall.Dir.Left:
                return start + new Vector2(-1, 0);
            case Wall.Dir.Up:
                return start + new Vector2(0, 1);
            default:
                return start + new Vector2(0, -1);
        }
    }

    /// <summary>
    /// For a Right or Left wall at start, tmp is the cell across the wall. A wall already recorded
    /// between the rows above or below blocks both diagonals on that side, and a perpendicular wall
    /// on either cell blocks the one diagonal it closes. Example: with (0,1)-(1,1) already blocked,
    /// adding Right at (0,0) blocks (0,0)-(1,0), (0,0)-(1,1) and (0,1)-(1,0). Each check reads only
    /// walls already stored, so the later of two walls adds the diagonals.
    /// </summary>
    private void AddToBlockDictionary(Vector2 start, Wall.Dir dir)
    {
        var nexts = new List<Vector2>();
        if (dir == Wall.Dir.Right || dir == Wall.Dir.Left)
        {
            var tmp = start + Vector2.right;
            if (dir == Wall.Dir.Left)
            {
                tmp = start + Vector2.left;
            }
            AddToBlockDictionary(start, tmp);
            if (IsBlock(start + Vector2.up, tmp + Vector2.up))
            {
                AddToBlockDictionary(start, tmp + Vector2.up);
                AddToBlockDictionary(start + Vector2.up, tmp);
            }
            if (IsBlock(start + Vector2.down, tmp + Vector2.down))
            {
                AddToBlockDictionary(start, tmp + Vector2.down);
                AddToBlockDictionary(start + Vector2.down, tmp);
            }

            if (IsBlock(start, start + Vector2.up))
            {
                AddToBlockDictionary(start, tmp + Vector2.up);
            }
            if (IsBlock(start, start + Vector2.down))
            {
                AddToBlockDictionary(start, tmp + Vector2.down);
            }
            if (IsBlock(tmp, tmp + Vector2.up))
            {
                AddToBlockDictionary(start + Vector2.up, tmp);
            }
            if (IsBlock(tmp, tmp + Vector2.down))
            {
                AddToBlockDictionary(start + Vector2.down, tmp);
            }

            return;
        }
        // Applies the same rules turned ninety degrees: a vertical neighbour pair, with corners
        // checked to the right and left.
        if (dir == Wall.Dir.Up || dir == Wall.Dir.Down)
        {
            var tmp = start + Vector2.up;
            if (dir == Wall.Dir.Down)
            {
                tmp = start + Vector2.down;
            }
            AddToBlockDictionary(start, tmp);
            if (IsBlock(start + Vector2.right, tmp + Vector2.right))
            {
                AddToBlockDictionary(start, tmp + Vector2.right);
                AddToBlockDictionary(start + Vector2.right, tmp);
            }
            if (IsBlock(start + Vector2.left, tmp + Vector2.left))
            {
                AddToBlockDictionary(start, tmp + Vector2.left);
                AddToBlockDictionary(start + Vector2.left, tmp);
            }

            if (IsBlock(start, start + Vector2.right))
            {
                AddToBlockDictionary(start, tmp + Vector2.right);
            }
            if (IsBlock(start, start + Vector2.left))
            {
                AddToBlockDictionary(start, tmp + Vector2.left);
            }
            if (IsBlock(tmp, tmp + Vector2.right))
            {
                AddToBlockDictionary(start + Vector2.right, tmp);
            }
            if (IsBlock(tmp, tmp + Vector2.left))
            {
                AddToBlockDictionary(start + Vector2.left, tmp);
            }

        }
    }
    /// <summary>
    /// Adds the pair in both directions, creates inner maps on first use and ignores pairs already
    /// present.
    /// </summary>
    private void AddToBlockDictionary(Vector2 start, Vector2 to)
    {
        if (!blockDictionary.ContainsKey(start))
        {
            blockDictionary[start] = new Dictionary<Vector2, bool>(new DictionaryIntComparers());
        }
        if (!blockDictionary[start].ContainsKey(to))
        {
            blockDictionary[start].Add(to, true);
        }

        if (!blockDictionary.ContainsKey(to))
        {
            blockDictionary[to] = new Dictionary<Vector2, bool>(new DictionaryIntComparers());
        }
        if (!blockDictionary[to].ContainsKey(start))
        {
            blockDictionary[to].Add(start, true);
        }
    }

    /// <summary>
    /// Copies the direction list, so later changes to the caller's list do not alter the stored
    /// data.
    /// </summary>
    private class WallData
    {
        public Vector2 Index;
        public List<Wall.Dir> Dirs;

        public WallData(Vector2 index, List<Wall.Dir> dirs)
        {
            Index = index;
            Dirs = new List<Wall.Dir>(dirs);
        }
    }
}
