/*
 * A ground tile with two or one hit points that shows one of two sprites by HP and takes damage
 * only while its grid cell holds a piece. Each damage event plays an effect chosen by the HP
 * before it is lowered, then refreshes the sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundPiece : SecondPieceBase
{
    public SpriteRenderer pieceSpriteRenderer;
    public GroundPieceData GroundData;
    public List<Sprite> HpSprites = new List<Sprite>();

    public override void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);
        GroundData = this.PieceData as GroundPieceData;
    }

    public override void OnCreateEvent()
    {
        UpdateSpriteByHp(this.PieceData.Hp);
        base.OnCreateEvent();
    }

    public override void OnDamgeEvent()
    {
        // Example: Hp 2 plays the HP2 effect, drops to 1 and switches to HpSprites[0]. Hp never
        // goes below 0.
        PlayDamgeEffect(this.Hp);
        if (this.Hp > 0)
        {
            this.Hp--;
        }
        UpdateSpriteByHp(this.Hp);
    }

    public override void OnDeleteEvent(bool isPlayDeleteEffect)
    {
        PlayDamgeEffect(Hp);
        base.OnDeleteEvent(false);
    }

    void UpdateSpriteByHp(int hp)
    {
        // Hp 2 uses HpSprites[1] and every other value uses HpSprites[0], so the list needs two
        // entries.
        if (hp == 2)
        {
            pieceSpriteRenderer.sprite = HpSprites[1];
        }
        else
        {
            pieceSpriteRenderer.sprite = HpSprites[0];
        }
    }

    void PlayDamgeEffect(int hp)
    {
        if (hp == 2)
        {
            EffectManager.Instance.Play(EffectManager.Name.GroundPiece_Remove_HP2, this.transform.position);
        }
        else
        {
            EffectManager.Instance.Play(EffectManager.Name.GroundPiece_Remove_HP1, this.transform.position);
        }
    }

    public override bool IsCanDamage(DamgeSource ds)
    {
        var grid = piecePool.GetGrid(Index);
        if (grid == null || grid.IsHadPiece == false)
        {
            return false;
        }
        return base.IsCanDamage(ds);
    }

}
