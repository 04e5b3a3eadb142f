/*
 * Implements a cross bomb. Uncombined, it clears the cells one and two steps away along its row
 * and column. Combined with a wrapping bomb, it instead clears three crosses that reach the board
 * edges, centred at offsets (-1,-1), (0,0) and (+1,+1). CheckBombSynthesize sets the synthesize
 * flags, and in the wrapping case deleteList, before OnDeleteEvent reads them. DeleteProgress, run
 * on the piece pool, then drains deleteList and finishes the base deletion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrossBomb : BombPieceBase
{
    /// <summary>
    /// Lanes of cells to clear. Each pass takes the head of every non-empty lane, so the order
    /// within a lane is the order in which its cells disappear.
    /// </summary>
    protected List<List<Vector2>> deleteList = new List<List<Vector2>>();

    public override void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);
    }
    public override void OnCreateEvent()
    {
        deleteList = new List<List<Vector2>>();

        PieceSpriteRenderer.sprite = ResourcesLoader.Instance.GetCrossBombSprite(PieceData.Color);
        base.OnCreateEvent();
        // Cleared, and the piece shown, only in the generate effect's callback; the effect is
        // parented so it follows the bomb.
        IsInCreating = true;
        Hide(false);
        EffectBase effect = EffectManager.Instance.PlayAndGet(EffectManager.Name.CrossBombGenerate, transform.position, null);
        effect.transform.SetParent(this.transform);
        effect.Play((EffectBase eb) =>
        {
            this.IsInCreating = false; this.Show();
        });
    }

    public override void OnDeleteEvent(bool isPlayDeleteEffectbool)
    {
        // The wrapping partner of a combination is removed with no area of its own, since the
        // cross bomb carries the combined pattern.
        if (SynthesizeSign == Synthesize.Synthesize_NotLaunch)
        {
            base.OnDeleteEvent(false);
            return;
        }
        // WaitToLaunch keeps the list that CheckBombSynthesize prepared; only an uncombined bomb
        // builds the default one.
        if (SynthesizeSign == Synthesize.None)
        {
            SetDeleteList();
        }
        piecePool.StartCoroutine(DeleteProgress());
        PieceDeleteEffect deleteEffect = EffectManager.Instance.PlayAndGet<PieceDeleteEffect>(EffectManager.Name.CrossBombRemove, transform.position, null);
        deleteEffect.SetSprite(PieceSpriteRenderer.sprite);
        Hide(true);
        SoundManager.Instance.PlaySE(SE.CrossBombDelete, true);
    }

    void SetDeleteList()
    {
        // One lane of eight cells, nearest ring first. For Index (3,3) it queues
        // (4,3),(2,3),(3,4),(3,2) and then (5,3),(1,3),(3,5),(3,1).
        deleteList.Add(new List<Vector2>());
        deleteList[0].Add(Index + new Vector2(1, 0));
        deleteList[0].Add(Index + new Vector2(-1, 0));
        deleteList[0].Add(Index + new Vector2(0, 1));
        deleteList[0].Add(Index + new Vector2(0, -1));
        deleteList[0].Add(Index + new Vector2(2, 0));
        deleteList[0].Add(Index + new Vector2(-2, 0));
        deleteList[0].Add(Index + new Vector2(0, 2));
        deleteList[0].Add(Index + new Vector2(0, -2));
    }

    void PlayBombDeleteEffect(Vector2 index)
    {
        var grid = piecePool.GetGrid(index);
        if (grid != null && grid.IsHadBackground)
        {
            EffectManager.Instance.Play(EffectManager.Name.GimmickPieceRemove, grid.transform.position);
        }
    }

    protected override void CheckBombSynthesize(BasePiece2 otherPiece)
    {
        BombPieceBase otherBomb = otherPiece as BombPieceBase;
        // A bomb already in a combination ends the check before the base call, so no bomb is
        // paired twice.
        if (SynthesizeSign != Synthesize.None || otherBomb.SynthesizeSign != Synthesize.None)
        {
            return;
        }
        if (otherBomb.PieceType == PieceType.Bomb_Cross)
        {
            // Two cross bombs both keep None, so each is deleted through matching and later clears
            // its own default eight cells.
            SynthesizeSign = Synthesize.None;
            otherBomb.SynthesizeSign = Synthesize.None;
            piecePool.DeletePiece(Index, DamgeSource.Macthing);
            piecePool.DeletePiece(otherPiece.Index, DamgeSource.Macthing);
        }
        else if (otherBomb.PieceType == PieceType.Bomb_Wrapping)
        {
            // Only this bomb launches; the wrapping bomb is marked so that its own OnDeleteEvent
            // returns early.
            SynthesizeSign = Synthesize.Synthesize_WaitToLaunch;
            otherBomb.SynthesizeSign = Synthesize.Synthesize_NotLaunch;
            deleteList = GetLineXWrappingDeleteList(Index, puzzlePanel.StageData);
        }
        base.CheckBombSynthesize(otherPiece);
    }

    IEnumerator DeleteProgress()
    {
        // Each pass removes the head of every non-empty lane, and the loop ends when all lanes are
        // empty, capped at 99 passes. An uncombined bomb never yields, so its single eight-cell
        // lane is cleared in one frame. A combined one waits the configured delay between passes,
        // so its lines spread outward over time.
        for (int i = 0; i < 99; i++)
        {
            bool isDeleteOver = true;
            for (int j = 0; j < deleteList.Count; j++)
            {
                if (deleteList[j].Count > 0)
                {
                    DeleteOnePiece(deleteList[j]);
                    isDeleteOver = false;
                }
            }
            if (isDeleteOver)
            {
                break;
            }

            if (SynthesizeSign != Synthesize.None)
            {
                yield return new WaitForSeconds(PuzzleBaseSetting.Values.StripeBorderBombDelete_Delay_Time);
            }
        }
        base.OnDeleteEvent(false);
    }

    void DeleteOnePiece(List<Vector2> deleteList)
    {
        if (deleteList.Count > 0)
        {
            PlayBombDeleteEffect(deleteList[0]);
            piecePool.DeletePiece(deleteList[0], true, DamgeSource.Bomb);
            deleteList.RemoveAt(0);
        }
    }

    static List<List<Vector2>> GetLineXWrappingDeleteList(Vector2 index, PuzzleStageData data)
    {
        List<List<Vector2>> list = new List<List<Vector2>>();
        var c_list = GetLineXLineDeleteList(new Vector2(index.x - 1, index.y - 1), data);
        var l_list = GetLineXLineDeleteList(new Vector2(index.x, index.y), data);
        var r_list = GetLineXLineDeleteList(new Vector2(index.x + 1, index.y + 1), data);
        list.AddRange(c_list);
        list.AddRange(l_list);
        list.AddRange(r_list);
        return list;
    }

    static List<List<Vector2>> GetLineXLineDeleteList(Vector2 index, PuzzleStageData data)
    {
        List<List<Vector2>> list = new List<List<Vector2>>();
        list = new List<List<Vector2>>();
        list.Add(new List<Vector2>());
        list.Add(new List<Vector2>());
        list.Add(new List<Vector2>());
        list.Add(new List<Vector2>());

        // Four lanes growing out from the centre: left, right, down, up. The centre cell is in all
        // four. One step more than the board, so that a centre one cell off the board (a
        // combination at an edge) still reaches the far end of its row or column.
        for (int i = 0; i <= data.ColCount; i++)
        {
            // Example with ColCount 9 and index.x 4: lane 0 gets x 4,3,2,1,0 and lane 1 gets x 4
            // to 8. With index.x -1, lane 0 stays empty and lane 1 gets x 0 to 8, the last from i
            // = 9.
            if (index.x - i >= 0) { list[0].Add(new Vector2(index.x - i, index.y)); }
            if (index.x + i < data.ColCount) { list[1].Add(new Vector2(index.x + i, index.y)); }
        }
        for (int i = 0; i <= data.RowCount; i++)
        {
            if (index.y - i >= 0) { list[2].Add(new Vector2(index.x, index.y - i)); }
            if (index.y + i < data.RowCount) { list[3].Add(new Vector2(index.x, index.y + i)); }
        }
        return list;
    }
}
