using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     파피를 몇번 움직일 수 있는지 보여주는 기능
///     Tip. Inspector창에서의 편리성을 위해 클래스 구성이 복잡하지 않도록 한다.
/// </summary>
public class LimitView : MonoBehaviour
{
    [SerializeField]
    private Text moveCountNum;
    [SerializeField]
    private Text timeText;

    private LimitMoveCount limiter;
    /// <summary>
    /// True when Init chose the time limiter; LimitTime is a kind of LimitMoveCount, so one field
    /// holds either.
    /// </summary>
    public bool IsTimePuzzle
    {
        get
        {
            return limiter is LimitTime;
        }
    }
   

    public bool IsOver
    {
        get
        {
            // Throws if read before Init, since limiter is only assigned there.
            return limiter.RemainingMoveCount <= 0;
        }
    }

    public void Init(int count , bool isTimeLimit)
    {
        // Only one of the two texts stays visible, and the limiter writes to the one it is given.
        if(!isTimeLimit)
        {
            timeText.gameObject.SetActive(false);
            limiter = new LimitMoveCount(count, moveCountNum);
        }
        else
        {
            moveCountNum.gameObject.SetActive(false);
            limiter = new LimitTime(count, timeText);
        }
    }

    /// <summary>
    /// 움직일 수 있는 횟수를 추가한다.
    /// </summary>
    /// <param name="count">추가하고자 하는 count</param>
    public void Add(int count = 1)
    {
        if(limiter != null)
            limiter.Add(count);
    }

    /// <summary>
    /// 움직일 수 있는 횟수를 감소시킨다.
    /// </summary>
    /// <param name="isNormalSub">progress시 감소시킨다면 true</param>
    /// <param name="count">이동수를 제외한 횟수. 물약과 같은</param>
    public void Sub(bool isNormalSub, int count = 1)
    {
        if (limiter != null)
            limiter.Sub(isNormalSub, count);
    }

    /// <summary>
    /// 막판이라면 true
    /// </summary>
    /// <returns></returns>
    public bool IsLastMinute()
    {
        // Zero remaining is not counted as the last minute, so the warning state ends once the
        // limit runs out.
        if (limiter == null || limiter.RemainingMoveCount == 0)
            return false;

        // Time limits use a wider threshold of 10 against 5 for moves, so 8 seconds counts but 8
        // moves does not.
        if (limiter is LimitTime && limiter.RemainingMoveCount <= 10)
            return true;

        if (limiter.RemainingMoveCount <= 5)
            return true;

        return false;
    }


    /// <summary>
    /// 특정 카운트로 지정한다.
    /// </summary>
    /// <param name="count"></param>
    public void Set(int count)
    {
        // Unlike Add and Sub this has no null check and throws if called before Init.
        limiter.Set(count);
    }

    private void Update()
    {
        // The limiter has no Update of its own from Unity, so the view drives it every frame.
        if (limiter != null)
            limiter.Update();
    }

    internal int GetRemainingMoveCount()
    {
        return limiter.RemainingMoveCount;
    }
}
