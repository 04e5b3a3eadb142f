/*
 * Base for active skills, run as one coroutine in three phases that subclasses override. UseSkill
 * fixes their order: prepare, wait the configured pre-delete delay, invoke onDelete, run the
 * action, wait the post-delete delay, poll until the pool has no piece in the deleting state, then
 * end. Helpers let subclasses move pieces to the top layer and back, and play the player's cut-in
 * effect. The static factory picks the concrete skill, checking character count before skill type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class SkillLogicBase
{
    protected PuzzlePanel puzzlePanel;
    protected SkillData skillData;
    /// <summary>
    /// Read from settings once, at construction. The post-delete delay, by contrast, is read from
    /// settings on every use.
    /// </summary>
    protected float delayTime_BeforePieceDelete;

    public SkillLogicBase(PuzzlePanel puzzlePanel, SkillData data)
    {
        this.puzzlePanel = puzzlePanel;
        this.skillData = data;
        delayTime_BeforePieceDelete = PuzzleBaseSetting.Values.Skill_DelayTime_BeforePieceDelete;
    }
    protected PiecePool piecePool { get { return puzzlePanel.Pool; } }
    protected SkillData aia { get { return skillData; } }
    /// <summary>
    /// スキルを使用する(３つのフェーズにフォークする)
    /// 1.Phase_Prepare():予兆など
    /// 2.Phase_Action():leafpieceを選ぶ、パスを作成するなど
    /// 3.Phase_End()  :消去など
    /// </summary>
    /// <param name="onDelete"></param>
    /// <returns></returns>
    public virtual IEnumerator UseSkill(NoParameterDel onDelete)
    {
        Phase_Prepare();
        yield return new WaitForSeconds(delayTime_BeforePieceDelete);

        //スロット系
        if (onDelete != null)
        {
            // onDelete runs after the pre-delete wait and before Phase_Action, so the caller's
            // work happens just as the action begins.
            onDelete.Invoke();
        }
        yield return Phase_Action();
        yield return new WaitForSeconds(PuzzleBaseSetting.Values.Skill_DelayTime_AfterPieceDelete);

        //消去中のピースがなくなるまで待つ
        yield return WaitingPieceDelete();

        // Phase_End runs only once WaitingPieceDelete returns, meaning the pool reports no piece
        // still deleting.
        Phase_End();
    }

    protected virtual void Phase_Prepare() { }

    /// <summary>
    /// Even when not overridden, this yields once, so the action phase lasts at least one frame.
    /// </summary>
    protected virtual IEnumerator Phase_Action() { yield return null; }

    protected virtual void Phase_End() { }

    /// <summary>
    /// true restores each piece's default layer and false moves each to the configured top layer.
    /// Subclasses pair the two calls around their effects.
    /// </summary>
    protected void ChangePieceLayer(bool isChangeBack, List<BasePiece2> deletePieces)
    {
        if (isChangeBack)
        {
            for (int i = 0; i < deletePieces.Count; i++)
            {
                deletePieces[i].BackToDefaultLayer();
            }
        }
        else
        {
            for (int i = 0; i < deletePieces.Count; i++)
            {
                deletePieces[i].ChangeLayer(PuzzleBaseSetting.Values.TopLayer);
            }
        }
    }

    protected void ChangePieceLayer(bool isChangeBack, List<Vector2> indexs)
    {
        // Positions are first resolved to pieces through the pool, then the list overload does the
        // layer change.
        List<BasePiece2> pieces = puzzlePanel.Pool.GetPiecesNoNull(indexs);

        ChangePieceLayer(isChangeBack, pieces);
    }

    protected IEnumerator WaitingPieceDelete()
    {
        // The check happens before any wait, so if nothing is deleting the coroutine ends at once.
        // Otherwise it rechecks every 0.05 s with no upper limit.
        bool isNeedWait = puzzlePanel.Pool.IsHadAnyPieceInDeletingState();
        while (isNeedWait)
        {
            yield return new WaitForSeconds(0.05f);
            isNeedWait = puzzlePanel.Pool.IsHadAnyPieceInDeletingState();
        }
    }

    /// <summary>
    /// プレイヤースキルのカットイン再生を管理
    /// </summary>
    /// <returns></returns>
    public IEnumerator PlayerSkillCutin()
    {
        int catID = DataManager.Instance.MapToPuzzleData.GetCatID();
        // The effect name is built from the cat ID, so ID 3 gives "SkillCutin_Cat_3". Enum.Parse
        // throws ArgumentException if no member has that name.
        EffectManager.Name skillCutinEffect = (EffectManager.Name)System.Enum.Parse(typeof(EffectManager.Name), "SkillCutin_Cat_" + catID);

        EffectBase ef = EffectManager.Instance.PlayAndGet<EffectBase>(skillCutinEffect, Vector3.zero, null);
        SoundManager.Instance.PlaySE(SE.SkillCutin, true);
        // The coroutine finishes after the effect's CallbackTime, not after its full playback.
        yield return new WaitForSeconds(ef.CallbackTime);
    }

    public static SkillLogicBase CreateSkill(PuzzlePanel puzzlePanel, SkillData data, int charaCount)
    {
        // Count wins over type: 2 or 3 characters always give a union skill, and data.Type is
        // consulted only for other counts.
        if (charaCount == 2)
        {
            return new UnionSkill2(puzzlePanel, data);
        }

        if (charaCount == 3)
        {
            return new UnionSkill3(puzzlePanel, data);
        }

        switch (data.Type)
        {
            case SkillType.StripeDelete: return new SkillStripeDelete(puzzlePanel, data);
            case SkillType.BorderDelete: return new SkillBorderDelete(puzzlePanel, data);
            case SkillType.ColorDelete: return new SkillColorDelete(puzzlePanel, data);
            case SkillType.LineBombCreate: return new SkillLineBombCreate(puzzlePanel, data);
            case SkillType.WrappingBombCreate: return new SkillWrappingBombCreate(puzzlePanel, data);
            case SkillType.ColorBombCreate: return new SkillColorBombCreate(puzzlePanel, data);
            // Types not listed give null, so callers must check the result.
            default: return null;
        };
    }

    public virtual string GetSkillName()
    {
        return skillData.Name;
    }
}
