/*
 * Colour bomb that removes every matchable normal piece of one colour. Init plays a generation
 * effect parented to the bomb and keeps its renderers off until the effect ends, with IsInCreating
 * set meanwhile. On creation it takes a random colour. Swapping with a matchable normal piece
 * takes that piece's colour and deletes the bomb, which collects every normal piece of that
 * colour, plays the line effect and then deletes them. Swapping with another bomb records the
 * partner's type, copies its colour and deletes both. The partner type then decides the outcome:
 * another colour bomb clears the board ring by ring; a cross or wrapping bomb turns each collected
 * piece into that bomb and sets it off; anything else deletes them with the Bomb source. The bomb
 * ignores Bomb and Skill damage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 彩球炸彈方塊
/// </summary>
public class ColorBomb : BombPieceBase
{
    /// <summary>
    /// Reset to Normal on creation and set by CheckBombSynthesize; OnDeleteEvent and DeletePieces
    /// branch on it.
    /// </summary>
    public PieceType otherPieceType;
    public Vector2 otherPieceIndex = Vector2.zero;

    /// <summary>
    /// Because this is false, FindAllSameColorPiece never collects another colour bomb.
    /// </summary>
    public override bool IsCanMatch { get { return false; } }

    public override void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);
        // Show activates the object, then Hide(false) turns its renderers off, so the effect plays
        // while the bomb is invisible; the effect's end callback shows it again.
        Show();
        Hide(false);
        var effect = EffectManager.Instance.PlayAndGet(EffectManager.Name.ColorBombGenerate, this.transform.position);
        // Parenting keeps the effect attached to the bomb.
        effect.transform.SetParent(transform);
        IsInCreating = true;
        effect.Play(delegate (EffectBase eb)
        {
            IsInCreating = false;
            Show();
        });
    }

    /// <summary>
    /// 產生方塊時會呼叫此方法
    /// </summary>
    public override void OnCreateEvent()
    {
        otherPieceType = global::PieceType.Normal;
        SetPieceColor(puzzlePanel.Pool.GetRandomPieceColor());
    }

    /// <summary>
    /// 設置顏色
    /// </summary>
    /// <param name="color"></param>
    public override void SetPieceColor(PieceColor color)
    {
        // Only the colour is stored and the "sprite" child renderer looked up once; the renderer's
        // sprite is not changed here.
        PieceData.Color = color;
        if (pieceSpriteRenderer == null)
        {
            pieceSpriteRenderer = Helper.FindChild<SpriteRenderer>(this, "sprite");
        }
        if (PuzzleBaseSetting.Values.Debug_IsChangePieceName) gameObject.name = ToString();
    }

    #region 事件觸發相關
    /// <summary>
    /// 方塊被刪除時
    /// </summary>
    /// <param name="isPlayDeleteEffect"></param>
    public override void OnDeleteEvent(bool isPlayDeleteEffect)
    {
        // A partner marked NotLaunch is only removed by the base deletion, without an effect of
        // its own.
        if (SynthesizeSign == Synthesize.Synthesize_NotLaunch)
        {
            base.OnDeleteEvent(false);
            return;
        }

        if (otherPieceType == global::PieceType.Bomb_Color)
        {
            puzzlePanel.StartCoroutine(ColorXColorDeleteProgress(isPlayDeleteEffect));
        }
        else
        {
            // The same-colour pieces are collected before the effect; they are deleted, and the
            // base deletion runs, only when the line effect calls back.
            List<BasePiece2> deleteList = FindAllSameColorPiece(PieceColor);
            PlayColorBombEffect(deleteList, PieceColor, delegate
            {
                DeletePieces(deleteList);
                SoundManager.Instance.PlaySE(SE.ColorBombDelete, true);
                base.OnDeleteEvent(isPlayDeleteEffect);
            });
        }
    }

    /// <summary>
    /// 方塊發生交換時呼叫
    /// </summary>
    /// <param name="otherPiece">被交換的方塊</param>
    public override void OnExchangeEvent(BasePiece2 otherPiece)
    {
        if (otherPiece != null && otherPiece is BombPieceBase)
        {
            CheckBombSynthesize(otherPiece);
            // Once a combination has started, the normal-piece path below is skipped.
            if (SynthesizeSign != Synthesize.None) return;
        }
        // Taking the partner's colour before deleting itself makes the deletion clear that colour.
        if (otherPiece is NormalPiece2 && otherPiece.IsCanMatch)
        {
            SetPieceColor(otherPiece.PieceData.Color);
            piecePool.DeletePiece(Index, DamgeSource.Normal);
            return;
        }
    }
    #endregion

    /// <summary>
    /// 確認特效合成
    /// </summary>
    /// <param name="otherPiece"></param>
    protected override void CheckBombSynthesize(BasePiece2 otherPiece)
    {
        BombPieceBase otherBomb = otherPiece as BombPieceBase;
        // If either bomb is already combined nothing happens, so one swap sets up only one
        // combination.
        if (SynthesizeSign != Synthesize.None || otherBomb.SynthesizeSign != Synthesize.None)
        {
            return;
        }
        // The partner's type must be stored before the deletions below, because OnDeleteEvent
        // reads it.
        otherPieceType = otherBomb.PieceType;
        otherPieceIndex = otherBomb.Index;
        SetPieceColor(otherBomb.PieceData.Color);

        SynthesizeSign = Synthesize.Synthesize_WaitToLaunch;
        otherBomb.SynthesizeSign = Synthesize.Synthesize_NotLaunch;
        // This bomb is deleted first as WaitToLaunch, then the partner as NotLaunch.
        piecePool.DeletePiece(Index, DamgeSource.Macthing);
        piecePool.DeletePiece(otherBomb.Index, DamgeSource.Macthing);
    }


    /// <summary>
    /// 取得同樣顏色的方塊
    /// </summary>
    /// <param name="pc"></param>
    /// <returns></returns>
    private List<BasePiece2> FindAllSameColorPiece(PieceColor pc)
    {
        List<BasePiece2> deleteList = new List<BasePiece2>();
        for (int i = 0; i < piecePool.Grids_Array.Length; i++)
        {
            BasePiece2 piece = piecePool.GetPiece(piecePool.Grids_Array[i].Index);
            // Empty cells, pieces that cannot match and anything that is not a NormalPiece2 are
            // skipped.
            if (piece == null || !piece.IsCanMatch || !(piece is NormalPiece2)) continue;
            if ((piece as NormalPiece2).PieceColor == pc)
            {
                deleteList.Add(piece);
            }
        }
        return deleteList;
    }

    /// <summary>
    /// 特效播放
    /// </summary>
    /// <param name="deleteList"></param>
    /// <param name="pc"></param>
    private void PlayColorBombEffect(List<BasePiece2> deleteList, PieceColor pc, NoParameterDel onOver)
    {
        Dictionary<Vector3, bool> dictionary = new Dictionary<Vector3, bool>();
        foreach (var item in deleteList)
        {
            bool canPlayEffect = true;
            // Bombs get no line effect and stay visible; other pieces are hidden at once only if
            // IsCanDelete allows, so pieces with more than one hit point stay visible.
            if (PuzzlePanel.IsBomb(item))
                canPlayEffect = false;
            dictionary.Add(item.transform.position, canPlayEffect);
            if (canPlayEffect && IsCanDelete(item))
            {
                item.Hide(false);
            }
        }
        puzzlePanel.StartCoroutine(EffectManager.Instance.PlayColorBombLineEffect(this.transform.position, dictionary, pc, otherPieceType, delegate
        {
            if (onOver != null) onOver();
        }));
    }

    /// <summary>
    /// 刪除方塊
    /// </summary>
    /// <param name="deleteList"></param>
    private void DeletePieces(List<BasePiece2> deleteList)
    {
        // A cross or wrapping partner turns each collected piece into that bomb; any other partner
        // deletes them with the Bomb source.
        if (otherPieceType == global::PieceType.Bomb_Cross)
        {
            foreach (var item in deleteList)
            {
                DeleteAndChangeToBomb(item.Index, global::PieceType.Bomb_Cross);
            }
        }
        else if (otherPieceType == global::PieceType.Bomb_Wrapping)
        {
            foreach (var item in deleteList)
            {
                DeleteAndChangeToBomb(item.Index, global::PieceType.Bomb_Wrapping);
            }
        }
        else
        {
            foreach (var item in deleteList)
            {
                piecePool.DeletePiece(item.Index, DamgeSource.Bomb);
            }
        }
    }

    /// <summary>
    /// 彩球炸彈碰彩球所播放的動畫
    /// </summary>
    /// <returns></returns>
    IEnumerator ColorXColorDeleteProgress(bool isPlayDeleteEffect)
    {
        Hide();
        // Ring radii run from 0 to the longer side minus one, so a 7 by 9 board uses radii 0 to 8,
        // with twice the stripe delay between rings.
        for (int i = 0; i < Mathf.Max(puzzlePanel.Pool.StageData.ColCount, puzzlePanel.Pool.StageData.RowCount); i++)
        {
            // Deletes ring by ring outward. The center cell is removed from the ring, and the rings
            // reach as far as the board's longer side.
            List<Vector2> deleteList = Helper.FindOneRingV2(Index, i);
            deleteList.Remove(Index);
            for (int j = 0; j < deleteList.Count; j++)
            {
                piecePool.DeletePiece(deleteList[j], true, DamgeSource.Bomb, false);
            }

            yield return new WaitForSeconds(PuzzleBaseSetting.Values.StripeBorderBombDelete_Delay_Time * 2);
        }

        base.OnDeleteEvent(false);
    }

    /// <summary>
    /// 刪除並轉換方塊
    /// </summary>
    /// <param name="index"></param>
    /// <param name="bomb"></param>
    private void DeleteAndChangeToBomb(Vector2 index, PieceType bomb)
    {
        // A non-bomb cell is deleted first; only if that succeeds is a new bomb of the given type
        // added there and deleted so it fires. A cell that already holds a bomb is simply deleted.
        if (!piecePool.IsBomb(index))
        {
            bool isDelete = piecePool.DeletePiece(index, false, DamgeSource.Normal, true);
            if (!isDelete)
            {
                return;
            }
            BasePiece2 newPiece = piecePool.AddPiece(index, new PieceData(bomb), false);
            if (newPiece == null) return;
            piecePool.DeletePiece(newPiece.Index, false, DamgeSource.Normal, false);
        }
        else
        {
            piecePool.DeletePiece(index, false, DamgeSource.Normal, false);
        }
    }

    /// <summary>
    /// 確認能否刪除
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private bool IsCanDelete(BasePiece2 item)
    {
        // A piece with more than one hit point, or one without a grid, is not treated as
        // deletable.
        if (item.Hp > 1) return false;
        Grid grid = puzzlePanel.Pool.GetGrid(item.Index);
        if (grid == null) return false;
        return true;
    }

    /// <summary>
    /// 是否能受到傷害
    /// </summary>
    /// <param name="ds">傷害素質</param>
    public override bool IsCanDamage(DamgeSource ds)
    {
        // Bomb and Skill hits never damage this bomb; other sources follow the base rules.
        if (ds == DamgeSource.Bomb) return false;
        if (ds == DamgeSource.Skill) return false;
        return base.IsCanDamage(ds);
    }
}
