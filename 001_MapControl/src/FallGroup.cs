/*
 * Moves a set of falling pieces together, one cell at a time. Update raises a shared completion
 * fraction at an accelerating speed and passes it to every FallProgress. When the fraction reaches
 * 1, IsOver is set, and TryContinueFall drops finished members or starts the next cell. PutinGroup
 * lets a new fall join while the group is still moving, and OnDeleteGroup ends every remaining
 * member.
 */
using UnityEngine;
using System.Collections.Generic;

public class FallGroup
{
    float nowFallSpeed;
    float percentage;// 移動の完了率 0だと移動してない1だと移動完了

    // このグループが持っている移動すべきリスト
    List<FallProgress> fallProgress = new List<FallProgress>();
    // 落下開始位置
    Dictionary<Vector2, int> fallPieceIndex = new Dictionary<Vector2, int>();
    /// <summary>
    /// Keeps the passed list itself, so later removals and additions here show up in the caller's
    /// list too. StartIndex values must be distinct, since Dictionary.Add throws on a repeated key.
    /// </summary>
    public FallGroup(List<FallProgress> FallProgress)
    {
        fallProgress = FallProgress;
        nowFallSpeed = PuzzleBaseSetting.Values.Piece_Fall_Speed;
        for (int i = 0; i < fallProgress.Count; i++)
        {
            fallPieceIndex.Add(fallProgress[i].StartIndex, 0);
        }
        percentage = 0;
    }
    public bool IsOver { get; private set; }

    public void Update() 
    {
        if (percentage < 1)
        {
            UpdateMovePercentage();

            for (int i = 0; i < fallProgress.Count; i++)
            {
                fallProgress[i].FallUpdate(null, percentage);
            }

            if (percentage >= 1) IsOver = true;
        }

    }

    // このメンバーの落下完了を確認し、可能ならば、落下グループを再セット、再操作可能
    public void TryContinueFall()
    {
        fallPieceIndex.Clear();
        for (int i = 0; i < fallProgress.Count; i++)
        {
            if (!fallProgress[i].TryContinueFall())
            {
                fallProgress[i].OnFallOver();
                fallProgress[i].Piece.OnEndFallEvent();
                // The i-- keeps the loop on the item that slid into the removed slot.
                fallProgress.RemoveAt(i);
                i--;
            }
            else fallPieceIndex.Add(fallProgress[i].StartIndex, 0);
        }

        // If no member continues, IsOver stays true and the group is finished.
        if (fallProgress.Count > 0)
        {
            IsOver = false;
            percentage = 0.0f;
        }
    }
    // 外から自分の落下の先が他の落下グループで、かつ落下が終わっていなかったら、そのグループを自分に入れてくれる
    // 入れることに成功したかどうか、失敗したら外でそのグループで落下管理しろ
    public bool PutinGroup(FallProgress fp)
    {
        if (percentage >= 1 || IsOver) return false;
        // A fall is accepted only if it ends on a cell some member is leaving. It joins mid-move
        // and gets the group's current fraction on the next Update.
        if (fallPieceIndex.ContainsKey(fp.EndIndex))
        {
            fallProgress.Add(fp);
            if (!fallPieceIndex.ContainsKey(fp.StartIndex))
            {
                fallPieceIndex.Add(fp.StartIndex, 0);
            }
            return true;
        }
        return false;
    }

    // Gridとかの情報を修正のためにGroupが消滅する。ピースもプールに入れたいからここでやる
    public void OnDeleteGroup()
    {
        for (int i = 0; i < fallProgress.Count; i++)
        {
            fallProgress[i].OnFallOver();
        }
    }

    // ％を増やす、落下速度を更新する
    void UpdateMovePercentage()
    {
        // Speed is in world units per second, so dividing by the cell height gives the fraction of
        // one cell covered this frame. For example, speed 5, deltaTime 0.02 and height 1 add 0.1.
        // Speed is increased only after it is used, and it is capped at the maximum.
        float per = (nowFallSpeed * Time.deltaTime) / PuzzlePanel.PieceUnitSize.y;
        percentage += per;
        nowFallSpeed += PuzzleBaseSetting.Values.Piece_Fall_Acceleration * Time.deltaTime;
        if (nowFallSpeed > PuzzleBaseSetting.Values.Piece_Fall_Max_Speed) nowFallSpeed = PuzzleBaseSetting.Values.Piece_Fall_Max_Speed;

        if (percentage > 1) percentage = 1;
    }
}
