/*
 * Base for bomb pieces that tracks a combination between two swapped bombs. Swapping with another
 * bomb calls CheckBombSynthesize, and when this bomb is marked WaitToLaunch the base version
 * deletes both pieces with the Macthing source. Creation and deletion both reset the mark to None,
 * and deletion first hands a last-bonus bomb to the coin effect.
 */
using System;

/// <summary>
/// 類型為炸彈的方塊基底
/// </summary>
public class BombPieceBase : NormalPiece2
{
    /// <summary>
    /// 最後特關專用參數
    /// </summary>
    public bool IsLastBounsBomb = false;
    /// <summary>
    /// 是否在創建中
    /// </summary>
    public bool IsInCreating { get; protected set; }
    /// <summary>
    /// 目前特效合成情況
    /// </summary>
    public Synthesize SynthesizeSign;
    /// <summary>
    /// 特效合成情形
    /// </summary>
    public enum Synthesize
    {
        /// <summary>
        /// None means no combination. WaitToLaunch marks the bomb that carries out the combined
        /// effect, and NotLaunch marks its partner, which subclasses delete without its own effect.
        /// </summary>
        None, Synthesize_WaitToLaunch, Synthesize_NotLaunch
    }

    /// <summary>
    /// 產生方塊時會呼叫此方法
    /// </summary>
    public override void OnCreateEvent()
    {
        // Resetting here stops a bomb created again from this object keeping an earlier
        // combination.
        SynthesizeSign = Synthesize.None;
        base.OnCreateEvent();
    }

    #region 事件觸發相關
    /// <summary>
    /// 方塊發生交換時呼叫
    /// </summary>
    /// <param name="otherPiece">被交換的方塊</param>
    public override void OnExchangeEvent(BasePiece2 otherPiece)
    {
        if (otherPiece != null && otherPiece is BombPieceBase)
        {
            CheckBombSynthesize(otherPiece);
        }
    }
    #endregion

    /// <summary>
    /// 確認特效合成
    /// </summary>
    /// <param name="otherPiece"></param>
    protected virtual void CheckBombSynthesize(BasePiece2 otherPiece)
    {
        // Only the WaitToLaunch side deletes, first itself and then the partner, so a swap
        // triggers the pair's deletion once.
        if (SynthesizeSign == Synthesize.None) return;
        if (SynthesizeSign == Synthesize.Synthesize_WaitToLaunch)
        {
            piecePool.DeletePiece(Index, DamgeSource.Macthing);
            piecePool.DeletePiece(otherPiece.Index, DamgeSource.Macthing);
            return;
        }
    }

    /// <summary>
    /// 方塊被刪除時
    /// </summary>
    /// <param name="isPlayDeleteEffect"></param>
    public override void OnDeleteEvent(bool isPlayDeleteEffect)
    {
        SynthesizeSign = Synthesize.None;
        if (IsLastBounsBomb && puzzlePanel.LBCoinEffectController != null)
        {
            puzzlePanel.LBCoinEffectController.AddCoin(this);
            // The flag is cleared so the coin is added only once for this bomb.
            IsLastBounsBomb = false;
        }
        base.OnDeleteEvent(isPlayDeleteEffect);
    }
    /// <summary>
    /// 是否能受到傷害
    /// </summary>
    /// <param name="ds">傷害素質</param>
    public override bool IsCanDamage(DamgeSource ds)
    {
        return base.IsCanDamage(ds);
    }
}
