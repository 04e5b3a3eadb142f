/*
 * At Init, formats the target score into the child Text's format string and leaves the live
 * counter alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreMissionTargetItemVert : ScoreMissionTargetItem
{
    public override void Init(TargetData targetData, PuzzleStageData sData)
    {
        gameObject.SetActive(true);
        TargetData = targetData;

        Text t = Helper.FindChild<Text>(this, "Text");
        t.text = string.Format(t.text, TargetData.Count);
    }
}
