using UnityEngine;

/// <summary>
/// Wrapping bomb: blasts the cells around it. One with Hp 2 blasts when it takes its first hit
/// and again when it is deleted.
/// </summary>
public class WrappingBomb : BombPieceBase
{
    /// <summary>
    /// Cells blasted on each side: 1 (3×3) alone, 2 (5×5) when swapped with another wrapping bomb.
    /// </summary>
    private int blastRange = 1;

    public override void OnCreateEvent()
    {
        blastRange = 1;
        base.OnCreateEvent();
    }

    public override void SetPieceColor(PieceColor color)
    {
        base.SetPieceColor(color);
        PieceSpriteRenderer.sprite = ResourcesLoader.Instance.GetWrappingBombSprite(color);
    }

    public override void OnDamgeEvent()
    {
        base.OnDamgeEvent();
        // In a combination the partner bomb launches the blast; this one only takes the hit.
        if (SynthesizeSign == Synthesize.None)
        {
            Blast();
        }
    }

    public override void OnDeleteEvent(bool isPlayDeleteEffect)
    {
        if (SynthesizeSign != Synthesize.Synthesize_NotLaunch)
        {
            Blast();
        }
        base.OnDeleteEvent(isPlayDeleteEffect);
    }

    /// <summary>
    /// Stripe, border, cross and colour bombs set up their combination with a wrapping bomb
    /// themselves; two wrapping bombs make one larger blast.
    /// </summary>
    protected override void CheckBombSynthesize(BasePiece2 otherPiece)
    {
        BombPieceBase otherBomb = otherPiece as BombPieceBase;
        if (SynthesizeSign != Synthesize.None || otherBomb.SynthesizeSign != Synthesize.None)
        {
            return;
        }
        if (otherBomb.PieceType == PieceType.Bomb_Wrapping)
        {
            blastRange = 2;
            SynthesizeSign = Synthesize.Synthesize_WaitToLaunch;
            otherBomb.SynthesizeSign = Synthesize.Synthesize_NotLaunch;
        }
        base.CheckBombSynthesize(otherPiece);
    }

    /// <summary>
    /// Deletes the pieces around the bomb, not its own cell (a bomb that survives a hit stays).
    /// </summary>
    private void Blast()
    {
        Vector2 center = Index;
        for (int x = -blastRange; x <= blastRange; x++)
        {
            for (int y = -blastRange; y <= blastRange; y++)
            {
                if (x != 0 || y != 0)
                {
                    piecePool.DeletePiece(center + new Vector2(x, y), true, DamgeSource.Bomb);
                }
            }
        }
    }
}
