/*
 * A falling, replaceable item piece that matching does not clear: only bomb, skill or
 * NextPieceDelete damage removes it, and OnNextPieceDelete deletes it with that last source.
 * Deleting it plays a removal effect and launches a fly-to-UI effect whose arrival callback calls
 * HPRecovery.
 */
using UnityEngine;

public class HPRecoveryPiece : BasePiece2
{
    float recoveryPerc = 0.2f;

    public override bool IsReplaceable { get { return true; } }
    public override bool IsCanFall { get { return true; } }

    public override void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);
        canDamgeSource = DamgeSource.NextPieceDelete;

        // The animation controller is optional; the fall callbacks skip animation when none is
        // found.
        aniController = GetComponentInChildren<PieceAniControl>();
        if (aniController != null)
        {
            aniController.Init();
        }

    }

    public override void OnNextPieceDelete()
    {
        piecePool.DeletePiece(Index, DamgeSource.NextPieceDelete);
    }
    public override void OnDeleteEvent(bool isPlayDeleteEffect)
    {
        EffectManager.Instance.Play(EffectManager.Name.GimmickPieceRemove, transform.position);
        FlyToUIEffect effect = EffectManager.Instance.PlayAndGet<FlyToUIEffect>(EffectManager.Name.FlyToUIEffect, WorldPos);

        // HPRecovery runs when the flying effect reaches the HP item target, not at the moment of
        // deletion.
        effect.SetTarget(FlyToUIEffect.Type.HpItem, () => {

            HPRecovery();
        });
        base.OnDeleteEvent(isPlayDeleteEffect);
    }


    public override bool IsCanDamage(DamgeSource ds)
    {
        // Matching sources return false here, so the piece stays until one of these three sources
        // hits it.
        if (ds == DamgeSource.Bomb || ds == DamgeSource.NextPieceDelete || ds == DamgeSource.Skill)
        {
            return true;
        }
        return false;
    }

    public override void OnStartFallEvent()
    {
        if (aniController != null)
        {
            aniController.Play(PieceAniControl.Ani.Fall);
        }
        base.OnStartFallEvent();
    }

    public override void OnEndFallEvent()
    {
        if (aniController != null)
        {
            aniController.Play(PieceAniControl.Ani.TouchDown);
        }
        base.OnEndFallEvent();
    }

    void HPRecovery()
    {
    }

}
