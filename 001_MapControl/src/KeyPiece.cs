/*
 * A falling key piece that is collected by reaching a key hole. Only DestoryKey can damage it, and
 * it raises that source itself: whenever the board waits for input and its cell is a KeyHole, it
 * plays a fly-to-UI key effect and deletes itself.
 */
using UnityEngine;

public class KeyPiece : BasePiece2
{
    /// <summary>
    /// Live key count shared by all instances. It is raised on each creation and lowered on each
    /// deletion, and nothing in this class resets it.
    /// </summary>
    public static int KeyCount = 0;

    public override bool IsCanFall { get { return true; } }
    public override bool IsReplaceable { get { return true; } }

    public override void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);

        canDamgeSource = DamgeSource.DestoryKey;
        aniController = GetComponentInChildren<PieceAniControl>();
        if (aniController != null)
        {
            aniController.Init();
        }
    }


    public override void OnCreateEvent()
    {
        KeyCount++;
        base.OnCreateEvent();
    }
    public override void OnDeleteEvent(bool isPlayDeleteEffect)
    {
        KeyCount--;
        base.OnDeleteEvent(isPlayDeleteEffect);
    }
    public override void OnEnterWaitingInputStateEvent()
    {
        // Checked only when the board settles, so a key passing over a hole while falling is not
        // collected.
        if (piecePool.GetGrid(Index).Data.GridType == GridType.KeyHole)
        {
            FlyToUIEffect effect = EffectManager.Instance.PlayAndGet<FlyToUIEffect>(EffectManager.Name.FlyToUIEffect, WorldPos);
            effect.SetTarget(FlyToUIEffect.Type.Key, null);
            piecePool.DeletePiece(Index, DamgeSource.DestoryKey);
        }
        base.OnEnterWaitingInputStateEvent();
    }

    public override bool IsCanDamage(DamgeSource ds)
    {
        if (ds == DamgeSource.DestoryKey)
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

}
