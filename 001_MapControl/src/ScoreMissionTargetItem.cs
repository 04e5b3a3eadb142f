/*
 * Score-target variant that counts up from 0 toward a clear score, not down to zero. Init stores
 * TargetData.Count in CurrentValue, and InitWhenPuzzleStart then moves that value into clearScore
 * and resets the count. So Init has to run before InitWhenPuzzleStart. The label reads
 * "current/clear", and every increase is capped at clearScore.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ScoreMissionTargetItem : MissionTargetItem
{
    private int clearScore;
    private PuzzleMainWindow window;

    public override int CurrentValue
    {
        get
        {
            return currentValue;
        }
        protected set
        {
            currentValue = value;
            // Before InitWhenPuzzleStart runs, clearScore is still 0, so the label shows the count
            // over 0.
            text.text = currentValue.ToString() + "/" + clearScore.ToString();
        }
    }

    public override void Init(TargetData targetData, PuzzleStageData sData)
    {
        gameObject.SetActive(true);
        TargetData = targetData;
        CurrentValue = TargetData.Count;
    }

    public override void InitWhenPuzzleStart()
    {
        // Example: a Count of 5000 becomes clearScore 5000 with the value at 0, and the label
        // reads "0/5000".
        clearScore = CurrentValue;
        CurrentValue = 0;
        this.window = PuzzleUIManager.Instance.Main;
    }

    public override bool IsClear()
    {
        if (CurrentValue >= clearScore)
            return true;
        return false;
    }

    public override void ClearImmediate()
    {
        CurrentValue = clearScore;
    }

    public override void AddValue(int _value, bool isAnimation = true)
    {
        // Abs turns the negated amount sent by MissionView.AddValue into a gain. Example: with
        // clearScore 1000 and a value of 900, AddValue(-300) gives 1200, which is capped to 1000.
        _value = Mathf.Abs(_value);
        _value += CurrentValue;
        if (_value < 0)
            _value = 0;
        CurrentValue = _value;

        if (CurrentValue > clearScore)
            CurrentValue = clearScore;
    }

    public override void SetValue(int _value, bool isAnimation = true)
    {
        if (_value < 0)
            _value = 0;
        CurrentValue = _value;
        
        if(CurrentValue > clearScore)
            CurrentValue = clearScore;
    }
}
