using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionView : MonoBehaviour
{
    private ClearMissionView clearMissionView;

    private bool isAllMissionComplete = false;

    /// <summary>
    /// 외부에서 타기팅이 필요할 수도 있으므로 public 로 처리
    /// </summary>
    public List<MissionTargetItem> MissionTargetItemList
    {
        get
        {
            return clearMissionView.NowMissions;
        }
    }

    public void SetMission(PuzzleStageData sData)
    {
        // The mission view is created here, so every other member needs SetMission to have run
        // first.
        clearMissionView = ResourcesLoader.Instance.LoadGameObject("UI/ClearMissionView", transform).GetComponent<ClearMissionView>();
        clearMissionView.Init(sData, transform);

        // Runs after Init so score targets can take their loaded count as the clear score.
        foreach (var item in clearMissionView.NowMissions)
        {
            item.InitWhenPuzzleStart();
        }
    }

    /// <summary>
    /// Target 값을 설정한다.
    /// 목표 하나를 설정한 순간 더 이상 기능하지 않으므로, 실행 순서가 중요하지 않다.
    /// </summary>
    /// <param name="dt"></param>
    /// <param name="value"></param>
    public void SetValue(DeleteTarget dt, int value)
    {
        // Only the first uncleared target of this kind changes; a cleared duplicate is skipped and
        // later duplicates wait.
        for (int i = 0; i < clearMissionView.NowMissions.Count; ++i)
        {
            MissionTargetItem mti = clearMissionView.NowMissions[i];
            
            if (mti.IsClear() == false)
            {
                if (mti.TargetData.DeleteTarget == dt)
                {
                    mti.SetValue(value);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Target 값을 설정한다.
    /// 목표 하나를 설정한 순간 더 이상 기능하지 않으므로, 실행 순서가 중요하지 않다.
    /// </summary>
    /// <param name="dt"></param>
    /// <param name="value"></param>
    public void AddValue(DeleteTarget dt, int value)
    {
        for (int i = 0; i < clearMissionView.NowMissions.Count; ++i)
        {
            MissionTargetItem mti = clearMissionView.NowMissions[i];

            if (mti.IsClear() == false)
            {
                if (mti.TargetData.DeleteTarget == dt)
                {
                    // Negated because the targets count down; score targets drop the sign again.
                    mti.AddValue(-value);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 모든 미션을 클리어했다면 true
    /// </summary>
    public bool IsAllMissionComplete()
    {
        // Cached once true, so a target that later reads as uncleared does not undo completion.
        if (isAllMissionComplete == true)
            return true;

        if (clearMissionView == null)
            return false;

        for (int i = 0; i < clearMissionView.NowMissions.Count; ++i)
        {
            MissionTargetItem mti = clearMissionView.NowMissions[i];

            if (mti.IsClear() == false)
                return false;
        }

        isAllMissionComplete = true;
        return true;
    }

    public void ClearAllMissionImmediate()
    {
        foreach(var item in clearMissionView.NowMissions)
        {
            item.ClearImmediate();
        }
    }

    /// <summary>
    /// 피스가 하나 터졌을 때의 미션에 대한 처리를 한다.
    /// </summary>
    /// <param name="data"></param>
    public void OnDeletePiece(PieceData data)
    {
        if (data.PieceType == PieceType.Normal)
        {
            OnDeleteNormalPiece(data.Color);
        }
        else
        {
            OnDeleteGimic(data);
        }
    }

    /// <summary>
    /// 기믹을 클리어함.
    /// </summary>
    /// <param name="data"></param>
    private void OnDeleteGimic(PieceData data)
    {
        // Gimmicks with no matching target give null and are ignored.
        DeleteTarget? lyingItem = ClearMission.ToDeleteTarget(data);
        if (lyingItem != null)
        {
            AddValue((DeleteTarget)lyingItem, 1);
        }
    }

    private void OnDeleteNormalPiece(PieceColor col)
    {
        DeleteTarget ?mi = ClearMission.ToDeleteTarget(col);
        if (mi != null)
        {
            AddValue((DeleteTarget)mi, 1);
        }
    }
}
