/*
 * Pauses the puzzle behind a window that lists the current mission targets. Opening sends a
 * game-pause event with true, and closing sends it with false. Restart and map both close the
 * window, then fade in and load the Puzzle or Map scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PuzzlePauseWindow : WindowBase
{

    [SerializeField]
    private Transform missions;

    private const string PATH_ITEM = "UI/Widget/LeftTargetItem";

    public void OnClick_Continue()
    {
        CloseWindow();
    }

    public void OnClick_Restart()
    {
        CloseWindow();
        // The scene changes only in the fade's callback, after the window has begun closing.
        PuzzleUIManager.Instance.FadeIn(() =>
        {
            SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Puzzle); 
        });
    }

    public void OnClick_Map()
    {
        CloseWindow();
        PuzzleUIManager.Instance.FadeIn(() =>
        {
            SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Map);
        });
    }

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        ToPauseWindowPara para = p as ToPauseWindowPara;

        // Removes the items left from an earlier opening before the list is rebuilt.
        for (int i = missions.childCount - 1; i >= 0; i--)
        {
            Destroy(missions.GetChild(i).gameObject);
        }

        // Without targets it returns before the pause event and the base call.
        if (para.TargetItems == null || para.TargetItems.Count <= 0)
        {
            Debug.LogError("No Target Data!");
            return;
        }

        for (int i = 0; i < para.TargetItems.Count; i++)
        {
            SetupMissions(para.TargetItems[i]);
        }

        bool isPause = true;

        // Sent only after the list is built; OnClose sends the matching false.
        EventManager.Instance.Sent<OnGamePauseEventArgs>(new OnGamePauseEventArgs(isPause));

        base.OnOpenBeforeAni(p);
    }


    private void SetupMissions(MissionTargetItem targetItem)
    {
        GameObject missionItem = ResourcesLoader.Instance.LoadGameObject(
            PATH_ITEM, missions);

        missionItem.transform.localScale = Vector3.one;
        missionItem.GetComponent<LeftTargetItem>().Setup(targetItem);
    }

    protected override void OnClose(WindowParameter p)
    {

        bool isPause = false;


        EventManager.Instance.Sent<OnGamePauseEventArgs>(new OnGamePauseEventArgs(isPause));

        base.OnClose(p);
    }

}
public class ToPauseWindowPara : WindowParameter
{
    public List<MissionTargetItem> TargetItems;

    public ToPauseWindowPara(
        List<MissionTargetItem> targetItems)
    {
        this.TargetItems = targetItems;
    }
}
