/*
 * Multi-hit chart piece on the second-piece layer. Its sprite shows the remaining hit points from
 * 1 to 3, but a chart level of 2 or more overrides it with a level sprite. Each hit plays an
 * effect chosen by level, then by hit points, before Hp drops and the sprite is updated. After
 * creation, damage and deletion it checks whether no chart of its level is left on the board while
 * the waiting pool holds the next level, and if so it triggers the UI change effect. It can only
 * be damaged while its grid reports a piece.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 圖表類型方塊
/// </summary>
public class ChartPiece : SecondPieceBase
{
    /// <summary>
    /// 血量意義的圖片
    /// </summary>
    public List<Sprite> HpSprites = new List<Sprite>();
    /// <summary>
    /// 圖表本身的圖片
    /// </summary>
    public SpriteRenderer pieceSpriteRenderer;

    /// <summary>
    /// Level sprites: orange for level 2, blue for level 3 and pink for any level above 3.
    /// </summary>
    public Sprite OrangeSprite;
    public Sprite BlueSprite;
    public Sprite PinkSprite;


    /// <summary>
    /// 圖表方塊的資料
    /// </summary>
    public ChartPieceData ChartData;

    public override void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);
        // ChartData is null unless the piece data is a ChartPieceData.
        ChartData = this.PieceData as ChartPieceData;
    }
    /// <summary>
    /// 產生方塊時會呼叫此方法
    /// </summary>
    public override void OnCreateEvent()
    {
        // The sprite starts from the data's starting hit points.
        UpdateSpriteByHp(PieceData.Hp);
        base.OnCreateEvent();
        ChartAppearCheck();
    }

    #region 事件觸發相關
    /// <summary>
    /// 第二方塊受到傷害
    /// </summary>
    public override void OnDamgeEvent()
    {
        // The effect is chosen before Hp drops: at Hp 3 the HP3 effect plays, then Hp becomes 2
        // and the sprite becomes HpSprites[1].
        PlayDamgeEffect();
        if (Hp > 0)
        {
            Hp -= 1;
        }
        UpdateSpriteByHp(Hp);
        ChartAppearCheck();
    }

    /// <summary>
    /// 方塊被刪除時
    /// </summary>
    public override void OnDeleteEvent(bool isPlayDeleteEffect)
    {
        PlayDamgeEffect();
        base.OnDeleteEvent(false);
        ChartAppearCheck();
    }

    #endregion

    /// <summary>
    /// 是否能受到傷害
    /// </summary>
    /// <param name="ds">傷害素質</param>
    public override bool IsCanDamage(DamgeSource ds)
    {
        Grid grid = piecePool.GetGrid(Index);
        // Damage is refused unless this cell's grid exists and reports a piece.
        if (grid == null || !grid.IsHadPiece) return false;
        return base.IsCanDamage(ds);
    }

    private void UpdateSpriteByHp(int hp)
    {
        // Hp 3 uses HpSprites[2] and Hp 2 uses HpSprites[1]; any other value, including 0 or above
        // 3, uses HpSprites[0], so the list needs at least three entries.
        if (hp == 3)
        {
            pieceSpriteRenderer.sprite = HpSprites[2];
        }
        else if (hp == 2)
        {
            pieceSpriteRenderer.sprite = HpSprites[1];
        }
        else
        {
            pieceSpriteRenderer.sprite = HpSprites[0];
        }

        // The level check runs after the hit-point choice, so levels 2 and above replace that
        // sprite, while level 1 or below keeps it.
        ChartPieceData data = (this.PieceData as ChartPieceData);
        if (data.ChartLevel ==2)
        {
            pieceSpriteRenderer.sprite = OrangeSprite;
        }
        else if(data.ChartLevel ==3)
        {
            pieceSpriteRenderer.sprite = BlueSprite;
        }
        else if (data.ChartLevel > 3)
        {
            pieceSpriteRenderer.sprite = PinkSprite;
        }
    }

    /// <summary>
    /// 圖表受傷害特效
    /// </summary>
    private void PlayDamgeEffect()
    {
        // Levels 2 and 3 always use their own effect; a level above 3 falls through to the
        // hit-point effects.
        if (ChartData.ChartLevel == 2)
        {
            EffectManager.Instance.Play(EffectManager.Name.ChartGoldRemove, this.transform.position);
        }
        else if (ChartData.ChartLevel == 3)
        {
            EffectManager.Instance.Play(EffectManager.Name.ChartRedRemove, this.transform.position);
        }
        else if(Hp == 3)
        {
            EffectManager.Instance.Play(EffectManager.Name.Chart_HP3Remove, this.transform.position);
        }
        else if (Hp == 2)
        {
            EffectManager.Instance.Play(EffectManager.Name.Chart_HP2Remove, this.transform.position);
        }
        else
        {
            EffectManager.Instance.Play(EffectManager.Name.Chart_HP1Remove, this.transform.position);
        }
    }

    /// <summary>
    /// 檢查是否有圖表出現事件
    /// </summary>
    private void ChartAppearCheck()
    {
        // Nothing happens during the last bonus or when no chart is waiting.
        if (PuzzlePanel.IsInLastBonus) return;
        if (piecePool.waitChartPiece.Count == 0) return;
        if (!IsHadChartInBoard(ChartData.ChartLevel))
        {
            // For example, at level 1 with no level-1 chart left on the board and a level-2 chart
            // waiting, ChartChangeEffect(2) is called.
            int nextChartLevel = ChartData.ChartLevel + 1;
            if (IsHadWaitingChart(nextChartLevel))
            {
                PuzzleUIManager.Instance.Main.ChartChangeEffect(nextChartLevel);
            }
        }
    }

    /// <summary>
    /// 檢查盤面上是否有某階段的圖表
    /// </summary>
    private bool IsHadChartInBoard(int chartLevel)
    {
        for (int i = 0; i < piecePool.Grids_Array.Length; i++)
        {
            Grid grid = piecePool.Grids_Array[i];
            // Grids without a second piece are skipped; a second piece of type Chart is then cast
            // to ChartPiece to read its level.
            if (!grid.IsHadSecondPiece)
                continue;
            SecondPieceBase secPiece = grid.GetSecondPiece();
            if (secPiece.PieceType != PieceType.Chart)
                continue;
            if ((secPiece as ChartPiece).ChartData.ChartLevel == chartLevel)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 檢查圖表待出現池中是否有某階段的圖表
    /// </summary>
    private bool IsHadWaitingChart(int chartLevel)
    {
        for (int i = 0; i < piecePool.waitChartPiece.Count; i++)
        {
            ChartWaitData data = piecePool.waitChartPiece[i];
            if (data.Data.ChartLevel == chartLevel)
                return true;
        }
        return false;
    }
}
