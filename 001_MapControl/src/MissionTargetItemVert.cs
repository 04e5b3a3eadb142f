/*
 * Vertical variant: Init formats TargetData.Count into the child Text's existing format string and
 * puts the target sprite on this object's own Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionTargetItemVert : MissionTargetItem
{
    public override void Init(TargetData targetData, PuzzleStageData sData)
    {
        TargetData = targetData;

        Text t = Helper.FindChild<Text>(this, "Text");
        t.text = string.Format(t.text, TargetData.Count);

        Image i = GetComponent<Image>();
        i.sprite = MissionTargetItem.GetTargetSprite(targetData);
        gameObject.SetActive(true);
    }
}
