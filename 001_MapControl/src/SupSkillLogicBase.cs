/*
 * Base for support skills. It keeps its SupportSkillData in its own field and passes null as the
 * base SkillData. It reuses the active-skill phase order, but the pre-delete wait uses the
 * support-skill setting. A factory chooses the subclass by SupportSkillType, and PlaySelectEffect
 * marks target grids for subclasses to call during preparation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SupSkillLogicBase : SkillLogicBase
{
    protected SupportSkillData data;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="puzzlePanel"></param>
    public SupSkillLogicBase(PuzzlePanel puzzlePanel, SupportSkillData data) : base(puzzlePanel, null)
    {
        this.data = data;
    }

    /// <summary>
    /// スキルを使用
    /// </summary>
    /// <param name="onDelete"></param>
    /// <returns></returns>
    public override IEnumerator UseSkill(NoParameterDel onDelete)
    {
        //スキル発動前の予兆フェーズ
        Phase_Prepare();
        // This is the only change from the base sequence: the pre-delete wait reads the
        // support-skill setting on every use, instead of the value cached at construction.
        yield return new WaitForSeconds(PuzzleBaseSetting.Values.SupportSkill_DelayTime_BeforePieceDelete);

        //スキル発動時のフェーズ
        if (onDelete != null)
        {
            onDelete.Invoke();
        }
        yield return Phase_Action();
        yield return new WaitForSeconds(PuzzleBaseSetting.Values.Skill_DelayTime_AfterPieceDelete);

        //スキル発動完了フェーズ
        yield return WaitingPieceDelete();
        Phase_End();
    }

    public static SupSkillLogicBase CreateSkill(PuzzlePanel puzzlePanel, SupportSkillData data)
    {
        switch (data.Type)
        {
            case SupportSkillType.ItemDeploy: return new SupSkillItemDeploy(puzzlePanel, data);
            case SupportSkillType.BombDeploy: return new SupSkillBombDeploy(puzzlePanel, data);
            // Types not listed give null.
            default: return null;
        };
    }

    /// <summary>
    /// スキル対象位置に選択エフェクトを再生する
    /// </summary>
    /// <param name="targetIndexs"></param>
    public void PlaySelectEffect(List<Vector2> targetIndexs)
    {
        for (int i = 0; i < targetIndexs.Count; i++)
        {
            Grid grid = piecePool.GetGrid(targetIndexs[i]);
            // Indexes with no grid are skipped and get no effect.
            if (grid != null)
            {
                EffectManager.Instance.Play(EffectManager.Name.PassiveSkillSelectPoint, grid.WorldPos, null);
            }
        }
    }
}
