/*
 * Shows one clear-mission target as a number that counts down from TargetData.Count, with the
 * target's icon beside it. Every write to CurrentValue also rewrites the Text label, so SetValue,
 * AddValue and ClearImmediate all keep the display in step. IsClear turns true once the value
 * reaches zero or below. Subclasses change this behaviour by overriding the property and the
 * virtual hooks.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MissionTargetItem : MonoBehaviour
{
    public TargetData TargetData { get; protected set; }
    [SerializeField]
    protected Text text;
    [SerializeField]
    private Image imageIcon;
    protected int currentValue;

    /// <summary>
    /// Subclasses override this to change the label format; the base setter prints the bare number.
    /// </summary>
    public virtual int CurrentValue {
        get
        {
            return currentValue;
        }
        protected set
        {
            currentValue = value;
            text.text = currentValue.ToString();
        }
    }

    public int MaxValue
    {
        get
        {
            return TargetData.Count;
        }
    }

    public virtual void Init(TargetData targetData, PuzzleStageData sData)
    {
        TargetData = targetData;
        CurrentValue = TargetData.Count;
        imageIcon.sprite = GetTargetSprite(targetData);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// MissionView.SetMission calls this on each item after the mission view is built; the base
    /// version does nothing.
    /// </summary>
    public virtual void InitWhenPuzzleStart()
    {
    }

    public virtual bool IsClear()
    {
        if (CurrentValue > 0)
            return false;
        return true;
    }

    /// <summary>
    /// 마지막 보너스에서 킬 때 사용하는 함수.
    /// </summary>
    public virtual void ClearImmediate()
    {
        CurrentValue = 0;
    }

    public virtual void SetValue(int _value, bool isAnimation = true)
    {
        if (_value < 0)
            _value = 0;
        CurrentValue = _value;
    }

    public virtual void AddValue(int _value, bool isAnimation = true)
    {
        // Callers reduce the count by passing a negative value: with 3 remaining, -1 gives 2, and
        // -5 gives -2, which is clamped to 0.
        _value += this.CurrentValue;
        if (_value < 0)
            _value = 0;
        CurrentValue = _value;
    }

    /// <summary>
    /// The key, chart, advanced chart, blue chart and statue targets use fixed sprite paths; any
    /// other target is mapped to a piece color and uses that piece's sprite.
    /// </summary>
    public static Sprite GetTargetSprite(TargetData targetData)
    {
        if (targetData.DeleteTarget == DeleteTarget.Key)
            return ResourcesLoader.Instance.GetSprite("Images/Pieces/Puzzle_Item05");

        if (targetData.DeleteTarget == DeleteTarget.Chart)
            return ResourcesLoader.Instance.GetSprite("Images/Pieces/Puzzle_Block11_01");

        if (targetData.DeleteTarget == DeleteTarget.AdvancedChart)
            return ResourcesLoader.Instance.GetSprite("Images/Pieces/Puzzle_Block10_02");

        if (targetData.DeleteTarget == DeleteTarget.BlueChart)
            return ResourcesLoader.Instance.GetSprite("Images/Pieces/Puzzle_Block10_03");

        if (targetData.DeleteTarget == DeleteTarget.Statue)
            return ResourcesLoader.Instance.GetSprite("Images/Pieces/Statue_ClearMission");

        return ResourcesLoader.Instance.GetPieceSprite(ClearMission.ToPieceColor(targetData.DeleteTarget));
    }
}
