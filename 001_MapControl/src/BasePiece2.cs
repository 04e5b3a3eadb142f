/*
 * Base behaviour for every board piece. It holds the piece's grid index, its data, its own hit
 * points, the panel it belongs to and the sprite renderers under its game object. Init must run
 * before anything else: it copies the data, sets index and state, caches the renderers and their
 * default sort layers on first use, restores full opacity and resets the accepted damage source to
 * None. Subclasses override the virtual flags and event hooks. OnDeleteEvent hides the piece,
 * notifies the panel and UI, routes a skill point to the gauge and fires the one-shot delete
 * callback. Equality and hashing depend only on Index.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 所有塊子腳本的父類
/// </summary>
public class BasePiece2 : MonoBehaviour
{

    #region 取得數值
    /// <summary>
    /// 取得方塊所在陣列的行列
    /// </summary>
    public Vector2 Index { get; protected set; }
    /// <summary>
    /// 取得方塊子腳本的類型
    /// </summary>
    public PieceType PieceType { get { return this.PieceData.PieceType; } }
    /// <summary>
    /// 方塊訊息
    /// </summary>
    public PieceData PieceData { get; private set; }
    /// <summary>
    /// 世界座標位置
    /// </summary>
    public Vector3 WorldPos { get { return transform.position; } }
    /// <summary>
    /// 取得面板
    /// </summary>
    protected PuzzlePanel puzzlePanel { get; private set; }
    /// <summary>
    /// 取得方塊池
    /// </summary>
    protected PiecePool piecePool { get { return puzzlePanel.Pool; } }

    /// <summary>
    /// 方塊血量
    /// </summary>
    public int Hp { get; protected set; }

    /// <summary>
    /// Filled only when null in Init, so an object that is initialised again keeps the list and
    /// default layers from its first Init; Hide, Show, SetAlpha and the layer methods all iterate
    /// it and need Init to have run.
    /// </summary>
    private List<SpriteRenderer> spriteRenderers;
    /// <summary>
    /// Init resets this to None, and while it is None IsCanDamage returns false for every source.
    /// </summary>
    protected DamgeSource canDamgeSource;
    public DamgeSource CanDamgeSource { get { return canDamgeSource; } }
    /// <summary>
    /// 回呼方法
    /// </summary>
    public NoParameterDel EventOnDelete;

    /// <summary>
    /// Written only through SetPieceState; both Init and OnDeleteEvent put it back to Normal.
    /// </summary>
    public State NowState { get; private set; }


    /// <summary>
    /// 是否為可取代的類型
    /// </summary>
    public virtual bool IsReplaceable { get { return false; } }
    /// <summary>
    /// 是否為可掉落的類型
    /// </summary>
    public virtual bool IsCanFall { get { return false; } }
    /// <summary>
    /// 是否為可配對刪除的類型 (是否為普通方塊)
    /// </summary>
    public virtual bool IsCanMatch { get { return false; } }
    /// <summary>
    /// 是否為其他方塊 (影響方塊生成數量降低)
    /// </summary>
    public virtual bool IsSecondPiece { get { return false; } }
    /// <summary>
    /// 是否會被透視效果影響可以看到格子
    /// </summary>
    public virtual bool IsCanThrough { get { return false; } }
    #endregion

    /// <summary>
    /// 方塊實體化的時候初始化的方法，設置索引值
    /// </summary>
    /// <param name="index">起始索引位置</param>
    /// <param name="pieceData">方塊資料</param>
    /// <param name="puzzlePanel">面板本身</param>
    public virtual void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        // Hp is a separate int copied from the data, so damage lowers this piece's Hp while
        // PieceData.Hp keeps the starting value.
        PieceData = pieceData;
        Hp = PieceData.Hp;

        this.puzzlePanel = puzzlePanel;
        SetIndex(index);
        SetPieceState(State.Normal);

        // Default layers are recorded once, keyed by renderer instance ID, for BackToDefaultLayer;
        // the null check also stops the same keys being added to the dictionary a second time.
        if (spriteRenderers == null)
        {
            spriteRenderers = Helper.GetAllComponents<SpriteRenderer>(gameObject);
            foreach (var item in spriteRenderers)
            {
                spriteDefaultLayer.Add(item.GetInstanceID(), item.GetLayerData());
            }
        }
        // Restores full opacity in case an earlier use of this object changed it.
        SetAlpha(1);
        canDamgeSource = DamgeSource.None;
    }
    Dictionary<int, LayerData> spriteDefaultLayer = new Dictionary<int, LayerData>();

    /// <summary>
    /// 播放動畫
    /// </summary>
    /// <param name="ani"></param>
    /// <param name="onAniEnd"></param>
    public virtual void PlayAni(PieceAniControl.Ani ani, NoParameterDel onAniEnd = null)
    {
        // With no animation controller the callback runs at once, so callers that wait for the
        // animation still continue.
        if (aniController == null)
        {
            if (onAniEnd != null) onAniEnd();
            return;
        }
        aniController.Play(ani, onAniEnd);
    }
    /// <summary>
    /// Never assigned in this class, so PlayAni skips straight to the callback unless a subclass
    /// sets it.
    /// </summary>
    protected PieceAniControl aniController;

    /// <summary>
    /// 確認與其他方塊能否配對 (決定自訂算法)
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public virtual bool IsCanMatchWith(BasePiece2 other) { return false; }

    /// <summary>
    /// 設置索引值
    /// </summary>
    /// <param name="index"></param>
    public virtual void SetIndex(Vector2 index)
    {
        Index = index;
        // In debug mode the object name tracks the index through ToString, so a renamed object
        // shows its current cell.
        if (PuzzleBaseSetting.Values.Debug_IsChangePieceName) gameObject.name = ToString();
    }

    /// <summary>
    /// Two pieces are equal whenever they share an Index, whatever their type, so collection
    /// lookups such as Contains or Remove match by cell; Unity's == operator on these objects does
    /// not use this.
    /// </summary>
    public override bool Equals(object o)
    {
        if (o == null || !(o is BasePiece2))
        {
            return false;
        }
        return Index == ((BasePiece2)o).Index;
    }

    /// <summary>
    /// Hashes the same Index that Equals compares, keeping hashed collections consistent with
    /// Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return Index.GetHashCode();
    }

    /// <summary>
    /// 印出方塊名稱
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // For a piece at index (3,5) this gives the type name followed by " <3,5> ".
        return Helper.GetTypeName(GetType()) + " <" + Index.x + "," + Index.y + "> ";
    }

    public virtual void SetPieceState(State s)
    {
        NowState = s;
    }

    /// <summary>
    /// 隱藏方塊
    /// </summary>
    public void Hide(bool isChangeActive = true)
    {
        // With false only the renderers are disabled and the object stays active; with true the
        // whole object is deactivated. Show undoes either form.
        if (!isChangeActive)
        {
            for (int i = 0; i < spriteRenderers.Count; i++)
            {
                spriteRenderers[i].enabled = false;
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 顯示方塊
    /// </summary>
    public void Show()
    {
        // Renderers are re-enabled as well as the object, since Hide(false) leaves the object
        // active with its renderers turned off.
        for (int i = 0; i < spriteRenderers.Count; i++)
        {
            spriteRenderers[i].enabled = true;
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 設定方塊透明度
    /// </summary>
    /// <param name="a">透明度數值</param>
    public void SetAlpha(float a)
    {
        for (int i = 0; i < spriteRenderers.Count; i++)
        {
            // SpriteRenderer.color returns a copy, so the copy is changed and written back.
            UnityEngine.Color newColor = spriteRenderers[i].color;
            newColor.a = a;
            spriteRenderers[i].color = newColor;
        }
    }

    /// <summary>
    /// 是否能受到傷害
    /// </summary>
    /// <param name="ds">傷害素質</param>
    public virtual bool IsCanDamage(DamgeSource ds)
    {
        // None on either side blocks damage. A Normal hit damages anything except pieces that
        // accept only NextPieceMacthing or NextPieceDelete, and a piece that accepts Normal takes
        // any source except those two. Otherwise the sources must be equal: accepting Bomb, a Bomb
        // hit returns true and a Skill hit returns false.
        if (canDamgeSource == DamgeSource.None || ds == DamgeSource.None) { return false; }
        if (ds == DamgeSource.Normal && (canDamgeSource != DamgeSource.NextPieceMacthing && canDamgeSource != DamgeSource.NextPieceDelete))
        {
            return true;
        }
        if (canDamgeSource == DamgeSource.Normal && (ds != DamgeSource.NextPieceMacthing && ds != DamgeSource.NextPieceDelete))
        {
            return true;
        }

        return canDamgeSource == ds;
    }

    /// <summary>
    /// 改變方塊排序
    /// </summary>
    /// <param name="data"></param>
    public void ChangeLayer(LayerData data)
    {
        for (int i = 0; i < spriteRenderers.Count; i++)
        {
            spriteRenderers[i].ChangeLayer(data);
        }
    }

    /// <summary>
    /// 方塊排序改回預設
    /// </summary>
    public void BackToDefaultLayer()
    {
        for (int i = 0; i < spriteRenderers.Count; i++)
        {
            // Restores each renderer to the layer recorded for its instance ID in the first Init.
            spriteRenderers[i].ChangeLayer(spriteDefaultLayer[spriteRenderers[i].GetInstanceID()]);
        }
    }

    #region 事件觸發相關
    /// <summary>
    /// 產生方塊時會呼叫此方法
    /// </summary>
    public virtual void OnCreateEvent()
    {
        // Showing on creation undoes the Hide that a previous deletion left on this object.
        Show();
    }

    /// <summary>
    /// 第二方塊受到傷害
    /// </summary>
    public virtual void OnDamgeEvent()
    {
        // Hp stops at zero and never goes negative.
        if (Hp > 0) { Hp -= 1; }
    }

    /// <summary>
    /// 方塊被刪除時
    /// </summary>
    public virtual void OnDeleteEvent(bool isPlayDeleteEffect)
    {
        // Hide deactivates the object here, so any later work that needs to keep running has to be
        // started elsewhere.
        Hide();
        SetPieceState(State.Normal);
        puzzlePanel.CSEPlayer.OnPieceDelete();
        Vector3 gaugePos = PuzzleUIManager.Instance.Main.GetGaugePos();
        PuzzleUIManager.Instance.Main.OnDeletePiece(PieceData);
        // A zero gauge position or the last bonus stage skips the flying particle, and the skill
        // point is added immediately; otherwise the particle flies from this piece to the gauge
        // and adds the point on arrival.
        if (gaugePos != Vector3.zero && !PuzzlePanel.IsInLastBonus)
        {
            SkillGaugeParticle sfxBar = EffectManager.Instance.PlayAndGet<SkillGaugeParticle>(EffectManager.Name.GaugeFx, WorldPos, null);
            sfxBar.SetTarget(gaugePos, delegate
            {
                PuzzleUIManager.Instance.Main.OnDeletePiece_AddSkillPoint();
            });
        }
        else
        {
            PuzzleUIManager.Instance.Main.OnDeletePiece_AddSkillPoint();
        }
        // The callback is cleared after it fires, so deleting the same object again does not fire
        // it a second time.
        if (EventOnDelete != null)
        {
            EventOnDelete();
            EventOnDelete = null;
        }
    }

    /// <summary>
    /// 方塊開始掉落時
    /// </summary>
    public virtual void OnStartFallEvent()
    {
    }

    /// <summary>
    /// 方塊落下結束 (觸底)
    /// </summary>
    public virtual void OnEndFallEvent()
    {
    }

    /// <summary>
    /// 方塊開始等待輸入時
    /// </summary>
    public virtual void OnEnterWaitingInputStateEvent() { }

    /// <summary>
    /// 方塊發生交換時呼叫
    /// </summary>
    /// <param name="otherPiece">被交換的方塊</param>
    public virtual void OnExchangeEvent(BasePiece2 otherPiece) { }

    /// <summary>
    /// 第二方塊被激活時
    /// </summary>
    public virtual void OnNextPieceMatching() { }
    /// <summary>
    /// 第二方塊消除時
    /// </summary>
    public virtual void OnNextPieceDelete() { }

    #endregion

    /// <summary>
    /// 方塊狀態
    /// </summary>
    public enum State
    {
        /// <summary>
        /// 普通狀態
        /// </summary>
        Normal,
        /// <summary>
        /// 正在落下
        /// </summary>
        Falling,
        /// <summary>
        /// 正在刪除
        /// </summary>
        Deleting,

        CannotDeleting
    }
}
