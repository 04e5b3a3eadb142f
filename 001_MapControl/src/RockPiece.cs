/*
 * Runs a rock obstacle that only bombs, skills or a neighboring match can damage. As its Hp drops,
 * it plays a removal effect and swaps its sprite. The IsHadTreasureBox flag in its RockPieceData
 * picks the sprite list, the effects and what happens on destruction: a treasure box rock leaves
 * an apple piece in its cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class RockPiece : BasePiece2
{
    public SpriteRenderer pieceSpriteRenderer;
    public List<Sprite> HpSprites = new List<Sprite>();
    public List<Sprite> TreasureBoxHpSprites = new List<Sprite>();

    private RockPieceData rpData;

    public override void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);
        // The data is cached for its treasure box flag; a data object that is not a RockPieceData
        // leaves rpData null, and the later flag checks would then fail.
        rpData = PieceData as RockPieceData;

        canDamgeSource = DamgeSource.NextPieceMacthing;
    }

    public override void OnCreateEvent()
    {
        UpdateSpriteByHp();
        base.OnCreateEvent();
    }

    public override void OnDamgeEvent()
    {
        // The effect is chosen by Hp before base.OnDamgeEvent runs, and the sprite is refreshed
        // only after it. For other Hp values no effect plays here.
        if (rpData.IsHadTreasureBox == true) {
            if (Hp == 4) {
                EffectManager.Instance.Play(EffectManager.Name.RockStrongbox3Remove, transform.position);
            } else if (Hp == 3) {
                EffectManager.Instance.Play(EffectManager.Name.RockStrongbox2Remove, transform.position);
            } else if (Hp == 2) {
                EffectManager.Instance.Play(EffectManager.Name.RockStrongbox1Remove, transform.position);
            }
        } else {
            if (Hp == 3) {
                EffectManager.Instance.Play(EffectManager.Name.Rock3Remove, transform.position);
            } else if (Hp == 2) {
                EffectManager.Instance.Play(EffectManager.Name.Rock2Remove, transform.position);
            }
        }

        base.OnDamgeEvent();
        UpdateSpriteByHp();
    }

    public override void OnDeleteEvent(bool isPlayDeleteEffect)
    {
        if (rpData.IsHadTreasureBox == true) {
            // Index is read before the base delete runs, so the new apple piece is placed in the
            // cell the rock occupied.
            Vector2 index = Index;
            base.OnDeleteEvent(isPlayDeleteEffect);
            piecePool.AddPiece(index, new ApplePieceData(5, 1), false);
            EffectManager.Instance.Play(EffectManager.Name.GimmickPieceRemove, transform.position);
        } else {
            EffectManager.Instance.Play(EffectManager.Name.Rock1Remove, transform.position);
            base.OnDeleteEvent(isPlayDeleteEffect);
        }
    }

    public override void OnNextPieceMatching()
    {
        piecePool.DeletePiece(Index, DamgeSource.NextPieceMacthing);
    }

    public override bool IsCanDamage(DamgeSource ds)
    {
        // Only Bomb, NextPieceMacthing and Skill damage a rock; None and every other source return
        // false.
        if (ds == DamgeSource.None) {
            return false;
        }

        if (ds == DamgeSource.Bomb || ds == DamgeSource.NextPieceMacthing || ds == DamgeSource.Skill) {
            return true;
        }

        return false;
    }

    private void UpdateSpriteByHp()
    {
        if (rpData.IsHadTreasureBox == false) {
            // Hp must lie between 1 and the list's count, e.g. Hp 3 shows the third sprite, at
            // index 2.
            pieceSpriteRenderer.sprite = HpSprites[Hp - 1];
        } else {
            pieceSpriteRenderer.sprite = TreasureBoxHpSprites[Hp - 1];
        }
    }
}
