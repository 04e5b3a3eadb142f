/*
 * Holds inspector switches for puzzle testing (free replacement, substitute skill and enemy skill
 * data, a test item, a score multiplier) and publishes the initialized component through the
 * static Instance property. Init must run before Instance is usable. Outside the editor it forces
 * ScoreMul to 1 and turns off four of the test flags. IsShowStatueTest is left as set. ClearAll
 * drops the static reference.
 */
#pragma warning disable 0219
#pragma warning disable 0414
using UnityEngine;
using mtPuzzle;

public class PuzzleTester : MonoBehaviour
{
    public bool IsFreeReplace = false;

    public bool IsUseTestSkillData = false;

    public SkillData TestActiveSkill;

    public SupportSkillData TestSupportSkill01;

    public SupportSkillData TestSupportSkill02;

    public bool IsUseTestEnemySkillData = false;

    public EnemySkillData EnemySkill01;

    public EnemySkillData EnemySkill02;

    public EnemySkillData EnemySkill03;

    NewPuzzleStageDatas AllStageDatas;

    /// <summary>
    /// 爲true時 下面的參數才起作用
    /// </summary>
    public bool IsUseTestItem = false;

    public bool IsShowStatueTest = false;

    public Item TestItemID = Item.ColorBombDeploy;

    public float ScoreMul = 1f;

    public static PuzzleTester Instance { get; private set; }

    public void Init()
    {
        Instance = this;
        if (!Application.isEditor)
        {
            ScoreMul = 1f;
            IsFreeReplace = false;
            IsUseTestSkillData = false;
            IsUseTestEnemySkillData = false;
            IsUseTestItem = false;
        }

        AllStageDatas = NewPuzzleStageDatas.Instance;
    }
    public void ClearAll()
    {
        Instance = null;
    }
}
