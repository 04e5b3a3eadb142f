/*
 * Defines an orange apple piece that can be swapped and can fall, and shows its AddMoveCount as a
 * sprite number. Once removed, it adds that many moves to the main puzzle UI, either after a
 * flight effect toward the move-count UI or at once when effects are off. It takes damage only
 * from bombs, skills and NextPieceDelete, and plays fall and touch-down animations when a
 * controller is present.
 */
using UnityEngine;

/// <summary>
/// 橘色蘋果
/// </summary>
public class ApplePiece : BasePiece2
{
    #region 變數宣告
    protected ApplePieceData apData;
    protected SpriteNumber num;
    #endregion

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
        // The number display is looked up as a child named "num"; OnCreateEvent writes to it, so
        // it must exist in the prefab.
        this.num = Helper.FindChild<SpriteNumber>(this,"num");

        this.aniController = this.GetComponentInChildren<PieceAniControl>();
    
        if(this.aniController != null)
        {
            this.aniController.Init();
        }
    }

    public override void OnCreateEvent()
    {
        // Shows the number of moves this apple grants; with an AddMoveCount of 5 the piece
        // displays 5.
        this.num.SetValue(this.apData.AddMoveCount);

        base.OnCreateEvent();
    }

    public override void OnNextPieceDelete()
    {
        this.piecePool.DeletePiece(this.Index,DamgeSource.NextPieceDelete);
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

            // Passing UseApple as the arrival callback means the move count rises only when the
            // effect reaches the move-count UI.
            flyEffect.SetTarget(FlyToUIEffect.Type.MoveCountItem, () =>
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

    public override bool IsCanDamage(DamgeSource ds)
    {
        // Every other damage source, including a plain match, leaves the apple unharmed.
        if(ds == DamgeSource.Bomb
            ||ds == DamgeSource.NextPieceDelete
            ||ds == DamgeSource.Skill)
        {
            return true;
        }

        return false;
    }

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
        if(this.aniController != null)
        {
            this.aniController.Play(PieceAniControl.Ani.TouchDown);
        }

        base.OnEndFallEvent();
    }
    #endregion

    /// <summary>
    /// 使用蘋果
    /// </summary>
    private void UseApple()
    {
        // Adds the value from the stage data, the same number shown on the piece.
        PuzzleUIManager.Instance.Main.AddMoveCount(this.apData.AddMoveCount);
    }

   
}
