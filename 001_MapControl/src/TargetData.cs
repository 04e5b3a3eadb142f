/*
 * Holds one delete goal: a target kind, a count and optional enemy data. SetCount replaces the
 * count and clamps negatives to zero.
 */
using UnityEngine;

public struct TargetData
{
    public DeleteTarget DeleteTarget;
    public int Count;
    public EnemyData EnemyData;

    public TargetData(DeleteTarget dt, int count, EnemyData enemyData = null)
    {
        EnemyData = enemyData;
        DeleteTarget = dt;
        Count = count;
    }

    public void SetCount(int add)
    {
        Count = add;
        if (Count < 0)
        {
            Count = 0;
        }
    }
}
