/*
 * A bomb that, when deleted, clears the four cells next to it up, down, left and right with Bomb
 * damage. It plays an effect on each of those cells that has a background, then hides itself and
 * stops the effect it started on creation.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmallCrossBomb : BombPieceBase
{
    protected List<Vector2> deleteList = new List<Vector2>();
    private EffectBase cbpe;

    public override void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);
    }

    public override void OnCreateEvent()
    {
        // The list is reset here because SetDeleteList only appends. OnCreateEvent must run before
        // OnDeleteEvent, since cbpe is set only here.
        deleteList = new List<Vector2>();

        cbpe = EffectManager.Instance.PlayAndGet(EffectManager.Name.ColorBombGenerate, transform.position);
        // Parenting the effect under the AnimatorTransform child makes it move with that
        // transform.
        cbpe.transform.SetParent(transform.Find("AnimatorTransform"));
        cbpe.transform.position = transform.position;

        base.OnCreateEvent();
    }

    public override void OnDeleteEvent(bool isPlayDeleteEffectbool)
    {
        SetDeleteList();

        for (int i = 0; i < deleteList.Count; i++) {
            PlayBombDeleteEffect(deleteList[i]);
            piecePool.DeletePiece(deleteList[i], true, DamgeSource.Bomb, false);
        }

        EffectManager.Instance.Play(EffectManager.Name.GimmickPieceRemove, transform.position);

        Hide(true);
        cbpe.StopImmediately();

        base.OnDeleteEvent(isPlayDeleteEffectbool);
    }

    private void SetDeleteList()
    {
        // For Index (3,4) the list holds (4,4), (2,4), (3,5) and (3,3); cells beyond the board are
        // listed too.
        deleteList.Add(Index + new Vector2(1, 0));
        deleteList.Add(Index + new Vector2(-1, 0));
        deleteList.Add(Index + new Vector2(0, 1));
        deleteList.Add(Index + new Vector2(0, -1));
    }

    private void PlayBombDeleteEffect(Vector2 index)
    {
        Grid grid = piecePool.GetGrid(index);
        // When GetGrid returns null, as it can for a neighbor beyond the board, the effect is
        // skipped.
        if (grid != null && grid.IsHadBackground == true) {
            EffectManager.Instance.Play(EffectManager.Name.GimmickPieceRemove, grid.transform.position);
        }
    }
}
