/*
 * Enemy skills that act on the puzzle panel. CreateSkill picks the skill class from the enemy's
 * skill type. EnemySkillPieceChange works in two phases: Phase_Prepare picks random normal pieces,
 * marks them and shows the skill name, then Phase_Action replaces each one with a piece built from
 * the skill's parameters and waits a fixed delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemySkillLogicBase : SkillLogicBase
{
    protected EnemyData data;

    /// <summary>
    /// Passes null to the base for its second argument and keeps the enemy data for the derived
    /// skills.
    /// </summary>
    public EnemySkillLogicBase(PuzzlePanel puzzlePanel, EnemyData data)
        : base(puzzlePanel, null)
    {
        this.puzzlePanel = puzzlePanel;
        this.data = data;
    }

    public static EnemySkillAttack GetNoramlAttack(PuzzlePanel puzzlePanel, EnemyData data,NoParameterDel OnAttack)
    {
        return new EnemySkillAttack(puzzlePanel, data) { OnAttack = OnAttack };
    }
    /// <summary>
    /// Only PieceChange has its own class; every other type becomes a plain attack.
    /// </summary>
    public static EnemySkillLogicBase CreateSkill(PuzzlePanel puzzlePanel, EnemyData data)
    {
        EnemySkillType type = data.SkillData.Type;

        switch (type)
        {
            case EnemySkillType.PieceChange:
                return new EnemySkillPieceChange(puzzlePanel, data);
            default:
                return new EnemySkillAttack(puzzlePanel, data);
        }
    }

    public void PlaySelectEffect(List<BasePiece2> targetIndexs)
    {
        for (int i = 0; i < targetIndexs.Count; i++)
        {
            EffectManager.Instance.Play(EffectManager.Name.EnemySkillSelectPoint, targetIndexs[i].WorldPos);
        }
    }

    protected void ShowSkillWindow(string text)
    {
        PuzzleUIManager.Instance.Open<EnemySkillWindow>(new ToEnemySkillWindow() { Text = text });
    }
}

// ピース生成(普通)+アップル
public class EnemySkillPieceChange : EnemySkillLogicBase
{
    List<BasePiece2> deletePieces;
    public EnemySkillPieceChange(PuzzlePanel puzzlePanel, EnemyData data)
        : base(puzzlePanel, data)
    {
        this.delayTime_BeforePieceDelete = 1.5f;

    }

    /// <summary>
    /// Param2 is the number of pieces to pick. The chosen list is stored for Phase_Action, so this
    /// phase must run first.
    /// </summary>
    protected override void Phase_Prepare()
    {
        int num = data.SkillData.Param2;
        deletePieces = Helper.GetRandomCanDestroyNotBeCatchedNormalPieces(num, puzzlePanel.Pool);
        PlaySelectEffect(deletePieces);
        ChangePieceLayer(false, deletePieces);
        ShowSkillWindow(data.SkillData.Name);
    }
    protected override IEnumerator Phase_Action()
    {
        ChangePieceLayer(true, deletePieces);

        for (int i = 0, length = deletePieces.Count; i < length; i++)
        {
            // Index and colour are read before the delete, because the piece at that index gets
            // replaced.
            Vector2 index = deletePieces[i].Index;
            PieceColor color = ((NormalPiece2)deletePieces[i]).PieceColor;
            PieceData pieceData = GetPieceData(color);

            BasePiece2 createPiece = null;
            // Most replacements delete the old piece first and skip the cell if that fails. A
            // SmallRock is added while the old piece stays in place.
            if (pieceData.PieceType != PieceType.SmallRock)
            {
                bool success = puzzlePanel.Pool.DeletePiece(index, false, DamgeSource.Skill, true);
                if (!success) continue;
                createPiece = puzzlePanel.Pool.AddPiece(index, pieceData, false);
            }
            else
            {
                createPiece = puzzlePanel.Pool.AddPiece(index, pieceData, true);
            }
        }

        yield return new WaitForSeconds(PuzzleBaseSetting.Values.StripeBorderBombDelete_Delay_Time);
    }

    /// <summary>
    /// Param1 chooses the new piece. Values 1 and 2 make apples from Param3 and Param4, with 0 in
    /// place of Param4 for 2. Value 3 makes a SmallRock of the old colour, 4 to 6 make rocks with
    /// 1, 2 or 3 as second argument, and 7 makes a normal piece of colour Param3. Any other value
    /// keeps a normal piece of the old colour.
    /// </summary>
    PieceData GetPieceData(PieceColor pc)
    {
        PieceData returnData = new PieceData(PieceType.Normal, pc);

        EnemySkillData skill = data.SkillData;
        switch (skill.Param1)
        {
            case 1: returnData = new ApplePieceData(skill.Param4, skill.Param3); break;
            case 2: returnData = new ApplePieceData(0, skill.Param3); break;
            case 3: returnData = new PieceData(PieceType.SmallRock, pc); break;
            case 4: returnData = new RockPieceData(false, 1); break;
            case 5: returnData = new RockPieceData(false, 2); break;
            case 6: returnData = new RockPieceData(false, 3); break;
            case 7: returnData = new PieceData(PieceType.Normal, (PieceColor)skill.Param3); break;

        }

        return returnData;
    }
}
