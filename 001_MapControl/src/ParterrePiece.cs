/*
 * A flowerbed piece that loses one HP per damage from bombs, skills or NextPieceMacthing. Once at
 * 1 HP or less, it turns into a flower spawner instead of breaking. IsCanDamage sets
 * isWaitingForGenerateFlower at that point and refuses the damage. The next
 * OnEnterWaitingInputState event that is not game over clears the flag and runs GenerateProgress,
 * which pauses the game, turns random normal pieces into Color06 pieces, resumes and refills HP
 * from the data. While the piece waits, all damage is ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParterrePiece : BasePiece2
{
    ParterrePieceData ppData;
    [SerializeField]
    private SpriteRenderer pieceSpriteRenderer;
    public List<Sprite> HpSprites = new List<Sprite>();
    /// <summary>
    /// True from the moment HP runs low until the next input-waiting event starts flower
    /// generation.
    /// </summary>
    private bool isWaitingForGenerateFlower = false;
    LayerData defLayerData;

    public override void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);
        ppData = this.PieceData as ParterrePieceData;

        canDamgeSource = DamgeSource.NextPieceMacthing;

        EventManager.Instance.AddListener<OnEnterWaitingInputState>(OnEnterWaitingInputState);

        // Kept so the renderer can return to its own layer after being raised during generation.
        defLayerData = pieceSpriteRenderer.GetLayerData();
    }

    public override void OnNextPieceMatching()
    {
        piecePool.DeletePiece(Index, DamgeSource.NextPieceMacthing);
    }

    public override void OnCreateEvent()
    {
        UpdateSpriteByHp();
        base.OnCreateEvent();
    }

    public override void OnDamgeEvent()
    {
        if (isWaitingForGenerateFlower)
        {
            return;
        }

        if (this.Hp > 0)
        {
            this.Hp--;
        }
        UpdateSpriteByHp();
        EffectManager.Instance.PlayAndGet<FlyToEffectBase>(EffectManager.Name.ParterreDamage, transform.position);
    }

    void UpdateSpriteByHp()
    {
        // Hp 3 and 2 use HpSprites[2] and [1], and every other value uses [0], so three sprites
        // are needed for Hp 3.
        switch (Hp)
        {
            case 3:
                pieceSpriteRenderer.sprite = HpSprites[2];
                break;
            case 2:
                pieceSpriteRenderer.sprite = HpSprites[1];
                break;
            default:
                pieceSpriteRenderer.sprite = HpSprites[0];
                break;
        }
    }
    #region Judge Method
    public override bool IsCanDamage(DamgeSource ds)
    {
        if (isWaitingForGenerateFlower)
        {
            return false;
        }

        // This query has side effects. The first call at Hp 1 or 0 flags the wait, updates the
        // sprite and plays the damage effect; later calls return false at the first check.
        if (Hp <= 1)
        {
            isWaitingForGenerateFlower = true;
            UpdateSpriteByHp();
            EffectManager.Instance.PlayAndGet<FlyToEffectBase>(EffectManager.Name.ParterreDamage, transform.position);
            return false;
        }
        if (ds == DamgeSource.None)
        {
            return false;
        }
        if (ds == DamgeSource.Bomb || ds == DamgeSource.NextPieceMacthing || ds == DamgeSource.Skill)
        {
            return true;
        }

        return false;
    }

    IEnumerator DeleteProgress(NoParameterDel onOver)
    {
        yield return new WaitForSeconds(1);
        onOver();
    }

    void OnEnterWaitingInputState(OnEnterWaitingInputState e)
    {
        if (e.IsGameOver || !isWaitingForGenerateFlower)
        {
            return;
        }

        isWaitingForGenerateFlower = false;
        StartCoroutine(GenerateProgress(() =>
        {
            // HP is refilled only after the whole generation sequence finishes.
            Hp = ppData.Hp;
            UpdateSpriteByHp();
        }));
    }

    IEnumerator GenerateProgress(NoParameterDel onOver)
    {
        PuzzleMainWindow mw = PuzzleUIManager.Instance.Main;
        mw.ShowBackFade(true);
        puzzlePanel.PauseGameState();
        // The flowerbed and the chosen pieces are raised to the top layer while the game is paused
        // behind the fade, so they stay visible.
        pieceSpriteRenderer.ChangeLayer(PuzzleBaseSetting.Values.TopLayer);
        List<BasePiece2> targets = GetRandomNormalPiece(ppData.FlowerCount);
        for (int i = 0; i < targets.Count; i++)
        {
            targets[i].ChangeLayer(PuzzleBaseSetting.Values.TopLayer);
        }
        yield return PlayFlyEffect(targets);
        for(int i = 0; i < targets.Count;i++)
        {
            // These are the old pieces. After ChangeToFlowerPiece the list holds the new flower
            // pieces, which are lowered again after one second.
            targets[i].BackToDefaultLayer();
        }
        ChangeToFlowerPiece(ref targets);
        yield return new WaitForSeconds(1);
        for (int i = 0; i < targets.Count; i++)
        {
            targets[i].BackToDefaultLayer();
        }
        pieceSpriteRenderer.ChangeLayer(defLayerData);
        puzzlePanel.ContinueGameState();
        mw.ShowBackFade(false);
        onOver();
    }

    List<BasePiece2> GetRandomNormalPiece(int count)
    {
        List<BasePiece2> targets = new List<BasePiece2>();
        targets = piecePool.GetRandomCanDestroyPieces(count, (BasePiece2 _bp) =>
        {
            // Only normal, non-bomb pieces that are not locked by a small rock and are not already
            // Color06 are eligible.
            if (_bp is BombPieceBase || _bp.PieceType != PieceType.Normal || piecePool.IsLockBySmallRock(_bp) || _bp.PieceData.Color == PieceColor.Color06)
            {
                return false;
            }
            return true;
        });

        return targets;
    }

    void ChangeToFlowerPiece(ref List<BasePiece2> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Each target is deleted and replaced at the same index with a Color06 normal piece.
            // The first failed delete stops the loop, leaving the later entries as the old pieces.
            bool isDelSuccess = piecePool.DeletePiece(list[i].Index, false, DamgeSource.Normal, true);
            if (!isDelSuccess)
            {
                return;
            }
            BasePiece2 piece = piecePool.AddPiece(list[i].Index, new PieceData(PieceType.Normal, PieceColor.Color06));
            list[i] = piece;
            piece.ChangeLayer(PuzzleBaseSetting.Values.TopLayer);
        }
    }

    #endregion
    #region Check Method

    IEnumerator PlayFlyEffect(List<BasePiece2> targets)
    {
        float flyTime = 1.0f;
        for (int i = 0; i < targets.Count; i++)
        {
            FlyToEffectBase effect = EffectManager.Instance.PlayAndGet<FlyToEffectBase>(EffectManager.Name.FlowerFlyEffect, transform.position);
            effect.SetTarget(targets[i].WorldPos, null);
            // The wait uses the callback time of the last effect started, or 1 second when there
            // are no targets.
            flyTime = effect.CallbackTime;
        }
        // 播展示花瓣效果
        yield return new WaitForSeconds(flyTime);
    }
    #endregion
}
