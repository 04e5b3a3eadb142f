/*
 * Holds a level's clear conditions: a move limit, a timed-puzzle flag, three star score thresholds
 * and a list of deletion targets. Constructors either take TargetData directly or build random
 * colour targets through SetNormalTargetRandom, which draws distinct colour indices with
 * GetRandomIndex. The static helpers convert between pieces, PieceColor and DeleteTarget, so
 * removed pieces can be checked against the targets.
 */
using UnityEngine;
using System.Collections.Generic;

public struct ClearMission
{
    public bool IsTimePuzzle;
    /// <summary>[0] = 1'star score [1] = 2'stars score [2] = 3'stars score</summary>
    public int[] Scores;
    /// <summary>
    /// Runs the params-only constructor first, which fills in the default scores, then replaces the
    /// move count and time flag with the given values.
    /// </summary>
    public ClearMission(int moveCount, bool isTimePuzzle, params TargetData[] td)
        : this(td)
    {
        this.IsTimePuzzle = isTimePuzzle;
        this.MoveCount = moveCount;
        this.DeleteTargets = new List<TargetData>(td);
    }
    /// <summary>
    /// Defaults are 36 moves, not timed, scores 1100/2800/3500, and the given targets copied into a
    /// new list.
    /// </summary>
    public ClearMission(params TargetData[] td)
    {
        this.IsTimePuzzle = false;
        this.MoveCount = 36;
        this.Scores = new int[] { 1100, 2800, 3500 };
        this.DeleteTargets = new List<TargetData>(td);
    }
    /// <summary>
    /// Even with every count left at 0, one random target with a count of 0 is created, because
    /// SetNormalTargetRandom always adds the first entry.
    /// </summary>
    public ClearMission(int moveCount = 36, int normal01Count = 0, int normal02Count = 0, int normal03Count = 0, bool isTimePuzzle = false)
    {
        this.IsTimePuzzle = isTimePuzzle;
        this.MoveCount = moveCount;
        this.Scores = new int[] { 1100, 2800, 3500 };
        this.DeleteTargets = new List<TargetData>();
        this.SetNormalTargetRandom(normal01Count, normal02Count, normal03Count);
    }
    public int MoveCount { get; private set; }
    public List<TargetData> DeleteTargets { get; private set; }
    /// <summary>
    /// Rebuilds the list from scratch. The first colour is drawn with no exclusion, the second
    /// excludes the first, and the third excludes the first two, so added colours differ. A second
    /// or third target is added only for a positive count, but the first is always added.
    /// </summary>
    public void SetNormalTargetRandom(int count01 = 16, int count02 = 0, int count03 = 0)
    {
        DeleteTargets = new List<TargetData>();
        DeleteTargets.Add(new TargetData(GetRandomIndex(-1, -1), count01));
        if (count02 > 0)
        {
            DeleteTargets.Add(new TargetData(GetRandomIndex(((int)DeleteTargets[0].DeleteTarget), -1), count02));
        }
        if (count03 > 0)
        {
            DeleteTargets.Add(new TargetData(GetRandomIndex(((int)DeleteTargets[0].DeleteTarget), ((int)DeleteTargets[1].DeleteTarget)), count03));
        }
    }
    /// <summary>
    /// Redraws until the value differs from both exclusions; -1 never matches, so it means no
    /// exclusion. The integer Random.Range excludes its upper bound, giving 0 to MaxColorCount - 1.
    /// </summary>
    static DeleteTarget GetRandomIndex(int except01 = -1, int except02 = -1)
    {
        int rValue = UnityEngine.Random.Range(0, PuzzleDataManager.MaxColorCount);
        while (rValue == except01 || rValue == except02)
        {
            rValue = UnityEngine.Random.Range(0, PuzzleDataManager.MaxColorCount);
        }
        return (DeleteTarget)rValue;
    }
    /// <summary>
    /// Redraws while the value is in except. After 99 draws it logs an error and returns the last
    /// drawn value, even if that value is excluded.
    /// </summary>
    public static DeleteTarget GetRandomIndex(List<DeleteTarget> except)
    {
        int rValue = 0;

        const int loopLimit = 99;
        int loopCount = 0;
        bool isContinue = false;

        do
        {
            loopCount++;
            if (loopCount > loopLimit) { Debug.LogError("loop!!!!!!!"); break; }
            isContinue = false;
            rValue = UnityEngine.Random.Range(0, PuzzleDataManager.MaxColorCount);
            for (int i = 0, length = except.Count; i < length; i++)
            {
                if (except[i] == ((DeleteTarget)rValue))
                {
                    isContinue = true;
                    break;
                }
            }
        } while (isContinue);

        return (DeleteTarget)rValue;
    }
    /// <summary>
    /// Chart pieces map by level: 1 to Chart, 2 to AdvancedChart, 3 to BlueChart. Any other level
    /// breaks out to the final null. Rock pieces count as Normal_Color06, and types with no target
    /// give null.
    /// </summary>
    public static DeleteTarget? ToDeleteTarget(PieceData data)
    {
        switch (data.PieceType)
        {
            case PieceType.Chart:
                ChartPieceData temp = data as ChartPieceData;
                if (temp.ChartLevel == 1)
                    return DeleteTarget.Chart;
                if (temp.ChartLevel == 2)
                    return DeleteTarget.AdvancedChart;
                if (temp.ChartLevel == 3)
                    return DeleteTarget.BlueChart;
                break;
            case PieceType.Rock:
                return DeleteTarget.Normal_Color06;
            case PieceType.Key:
                return DeleteTarget.Key;
            default:
                return null;
        }

        return null;
    }
    public static DeleteTarget? ToDeleteTarget(PieceColor pc)
    {
        switch (pc)
        {
            case PieceColor.Color01:
                return DeleteTarget.Normal_Color01;
            case PieceColor.Color05:
                return DeleteTarget.Normal_Color05;
            case PieceColor.Color03:
                return DeleteTarget.Normal_Color03;
            case PieceColor.Color06:
                return DeleteTarget.Normal_Color06;
            case PieceColor.Color02:
                return DeleteTarget.Normal_Color02;
            case PieceColor.Color04:
                return DeleteTarget.Normal_Color04;
            default:
                return null;
        }
    }
    /// <summary>
    /// Reverses the colour mapping; any target that is not a normal colour falls back to
    /// PieceColor.Color05.
    /// </summary>
    public static PieceColor ToPieceColor(DeleteTarget pc)
    {
        switch (pc)
        {
            case DeleteTarget.Normal_Color01:
                return PieceColor.Color01;
            case DeleteTarget.Normal_Color05:
                return PieceColor.Color05;
            case DeleteTarget.Normal_Color03:
                return PieceColor.Color03;
            case DeleteTarget.Normal_Color06:
                return PieceColor.Color06;
            case DeleteTarget.Normal_Color02:
                return PieceColor.Color02;
            case DeleteTarget.Normal_Color04:
                return PieceColor.Color04;
            default:
                return PieceColor.Color05;
        }
    }
}
