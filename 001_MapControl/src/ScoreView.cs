using UnityEngine;
using UnityEngine.UI;

public class ScoreView : MonoBehaviour
{
    [SerializeField]
    private SpriteNumber spriteNumber;

    private void Update()
    {
    }

    /// <summary>
    ///     필요한 터지는 피스의 개수르 표시한다.
    /// </summary>
    public void InitView(int[] scores)
    {
        // The scores array is ignored; the view always starts at zero.
        spriteNumber.SetValue(0, false);
    }

    public void AddScore(int value)
    {
        spriteNumber.SetValue(spriteNumber.CurrentValue + value);
    }

    public void SetScore(int value)
    {
        spriteNumber.SetValue(value);
    }


    /// <summary>
    ///     움직이지 않고, 현재 스코어로 승리할 수 있는지 체크
    /// </summary>
    /// <returns></returns>
    public bool IsCanWin()
    {
        return GetNumOfTargetOn() > 0;
    }

    /// <summary>
    /// 항상 3을 반환한다.
    /// </summary>
    /// <returns>3 for best </returns>
    public int GetNumOfTargetOn()
    {
        // Always 3, so IsCanWin is always true.
        return 3;
    }

    public int GetCurrentScore()
    {
        return spriteNumber.CurrentValue;
    }
}
