/*
 * Base for second-layer pieces, which never fall, are never replaced and never match, whatever the
 * other piece is. Subclasses can override IsCanProtectPiece to report that they protect a piece.
 * Its delete plays the normal delete effect only when the caller asks for it.
 */
using UnityEngine;

public class SecondPieceBase : BasePiece2
{
    public override bool IsCanFall { get { return false; } }
    public override bool IsReplaceable { get { return false; } }
    public override bool IsCanMatch { get { return false; } }

    public override bool IsSecondPiece { get { return true; } }
    public virtual bool IsCanProtectPiece { get { return false; } }

    public override void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);

        canDamgeSource = DamgeSource.Normal;
    }

    public override void OnCreateEvent()
    {
        base.OnCreateEvent();
    }

    public override void OnDamgeEvent()
    {
        base.OnDamgeEvent();
    }

    public override void OnDeleteEvent(bool isPlayDeleteEffect)
    {
        if (isPlayDeleteEffect) {
            EffectManager.Instance.Play(EffectManager.Name.NormalPieceDelete, transform.position);
        }

        base.OnDeleteEvent(isPlayDeleteEffect);
    }

    public override bool IsCanMatchWith(BasePiece2 other)
    {
        return false;
    }
}
