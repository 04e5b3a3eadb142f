/*
 * Tracks the warp grids on a map and finds the paired entry or exit of a warp from a grid index.
 * Add records each grid in a flat list, in a map from index to grid, and in a per-WarpID pair.
 * Slot 0 of that pair holds the warp-in grid and slot 1 the warp-out grid. The query methods look
 * the index up in that map, then read the pair for the grid's WarpID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WarpManager
{
    public List<WarpGrid> AllWarpGrid = new List<WarpGrid>();

    private Dictionary<WarpGrid.WarpID, List<WarpGrid>> allWarpGrids;
    private Dictionary<Vector2, WarpGrid> indexAndWarpGrid;

    public bool IsHadAnyWarp = false;

    public WarpManager()
    {
        indexAndWarpGrid = new Dictionary<Vector2, WarpGrid>(new DictionaryIntComparers());
        allWarpGrids = new Dictionary<WarpGrid.WarpID, List<WarpGrid>>(new DictionaryWarpIDComparers());
    }

    public void Add(WarpGrid wg)
    {
        IsHadAnyWarp = true;
        AllWarpGrid.Add(wg);
        indexAndWarpGrid[wg.Index] = wg;
        // A new WarpID gets a two-slot list of nulls, so either end can be added first; a later
        // grid with the same ID and direction overwrites its slot.
        if (!allWarpGrids.ContainsKey(wg.WID))
        {
            allWarpGrids[wg.WID] = new List<WarpGrid>();
            allWarpGrids[wg.WID].Add(null);
            allWarpGrids[wg.WID].Add(null);
        }

        List<WarpGrid> wgs = allWarpGrids[wg.WID];
        if (wg.Data.IsWarpIn)
        {
            wgs[0] = wg;
        }
        else
        {
            wgs[1] = wg;
        }
    }

    public bool IsWarpOutGrid(Vector2 index)
    {
        WarpGrid w = GetWarpGrid(index);
        if (w != null && w.Data.IsWarpIn == false)
        {
            return true;
        }

        return false;
    }

    public bool IsWarpInGrid(Vector2 index)
    {
        WarpGrid w = GetWarpGrid(index);
        if(w != null && w.Data.IsWarpIn == true)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The index must belong to an added warp grid, and its pair must hold a grid in the needed
    /// slot, or the lookup fails.
    /// </summary>
    public Vector2 GetWarpOutIndex(Vector2 index)
    {
        WarpGrid w = GetWarpGrid(index);
        WarpGrid target = allWarpGrids[w.WID][1];
        return target.Index;
    }
    public Vector2 GetWarpInIndex(Vector2 index)
    {
        WarpGrid w = GetWarpGrid(index);
        WarpGrid target = allWarpGrids[w.WID][0];
        return target.Index;
    }

    public void PlayWarpEffect(Vector2 index)
    {
        WarpGrid w = GetWarpGrid(index);
        if (w == null)
        {
            return;
        }
        allWarpGrids[w.WID][0].PlayEffect();
        allWarpGrids[w.WID][1].PlayEffect();
    }

    // inner method
    private WarpGrid GetWarpGrid(Vector2 index)
    {
        if (indexAndWarpGrid.ContainsKey(index))
        {
            return indexAndWarpGrid[index];
        }
        else
        {
            return null;
        }
    }
}
