/*
 * Shows one mission target as an icon and a count such as 15/20.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeftTargetItem : MonoBehaviour {
    [SerializeField] private Image Icon;
    [SerializeField] private Text Score;
    private const string TEXT_SCORE = "{0}/{1}";
	public void Setup(MissionTargetItem target) {

        if (target.TargetData.DeleteTarget != DeleteTarget.Score)
        {
            Icon.sprite = MissionTargetItem.GetTargetSprite(target.TargetData);
        }
        else
        {
            Icon.gameObject.SetActive(false);
        }
        // Score targets hide the icon and show CurrentValue over MaxValue; other targets show
        // MaxValue minus CurrentValue, e.g. max 20 and current 5 give 15/20.
        int max = target.MaxValue;
        int cur = target.CurrentValue;
        if (target.TargetData.DeleteTarget != DeleteTarget.Score)
        {
            cur = max - target.CurrentValue;
        }
        
        Score.text = string.Format(TEXT_SCORE, cur, max);
	}

}
