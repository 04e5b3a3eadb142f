/*
 * Defines a blue apple piece that can be swapped and can fall, and shows one of several serialized
 * sprites chosen by its AddMoveCount. Init caches the ApplePieceData and the optional animation
 * controller, and OnCreateEvent then uses that data to pick the sprite. When deleted, it either
 * plays a removal effect and a flight toward the skill-item UI, calling UseApple when the flight
 * finishes, or calls UseApple at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 藍蘋果
/// </summary>
public class AppleBluePiece : BasePiece2
{
    protected ApplePieceData apData;
    /// <summary>
    /// Read at AddMoveCount minus one, so an AddMoveCount of 1 selects the first sprite.
    /// </summary>
    [SerializeField] List<Sprite> percSprite; // 0 ~ (Max - 1)
    [SerializeField] SpriteRenderer percRenderer;

    public override bool IsReplaceable
    {
        get
        {
            return true;
        }
    }

    public override bool IsCanFall
    {
        get
        {
            return true;
        }
    }

    public override void Init(Vector2 index, PieceData pieceData,
        PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);

        this.apData = this.PieceData as ApplePieceData;

        this.canDamgeSource = DamgeSource.NextPieceDelete;

        // The controller is optional; the fall handlers below check it for null before playing.
        this.aniController = this.GetComponentInChildren<PieceAniControl>();

        if (this.aniController != null)
        {
            this.aniController.Init();
        }
    }

    public override void OnCreateEvent()
    {
        // The sprite is chosen before the base creation handling runs; an AddMoveCount of 3 shows
        // percSprite[2].
        this.SetPercSprite(apData.AddMoveCount);
        base.OnCreateEvent();
    }

    public override void OnNextPieceDelete()
    {
        // Deletes the piece at its own index through the pool, tagging the damage as
        // NextPieceDelete.
        this.piecePool.DeletePiece(this.Index, DamgeSource.NextPieceDelete);
    }

    public override void OnDeleteEvent(bool isPlayDeleteEffect)
    {
        if (isPlayDeleteEffect)
        {
            EffectManager.Instance.Play(
    EffectManager.Name.GimmickPieceRemove, this.transform.position, null);

            FlyToUIEffect flyEffect =
                EffectManager.Instance.PlayAndGet<FlyToUIEffect>(
                    EffectManager.Name.FlyToUIEffect,
                    this.WorldPos);

            // UseApple is deferred until the flying effect reaches its skill-item target, so its
            // result follows the animation.
            flyEffect.SetTarget(FlyToUIEffect.Type.SkillItem, () =>
            {
                this.UseApple();
            });
        }
        else
        {
            this.UseApple();
        }

        base.OnDeleteEvent(isPlayDeleteEffect);
    }

    /// <summary>
    /// 使用蘋果
    /// </summary>
    private void UseApple()
    {
    }

    #region 設置Perc小精靈圖案

    private void SetPercSprite(int index)
    {
        // AddMoveCount must lie between 1 and the list length; 0 or a larger value falls outside
        // the list.
        this.percRenderer.sprite = this.percSprite[index - 1];
    }

    #endregion

    #region Override 下降 └

    public override void OnStartFallEvent()
    {
        if (this.aniController != null)
        {
            this.aniController.Play(PieceAniControl.Ani.Fall);
        }

        base.OnStartFallEvent();
    }

    public override void OnEndFallEvent()
    {
        if (this.aniController != null)
        {
            this.aniController.Play(PieceAniControl.Ani.TouchDown);
        }

        base.OnEndFallEvent();
    }
    #endregion

}
