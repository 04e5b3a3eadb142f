using UnityEngine;

/// <summary>
/// A timer its owner steps each frame with Update: while running it calls onUpdate with the progress from 0
/// to 1, and once the time is up onUpdate(1) and then onEnd, once, and stops.
/// </summary>
public class Countdown
{
    private readonly float time;
    private readonly NoParameterDel onEnd;
    private readonly FloatParameterDel onUpdate;

    private float nowTime;
    private bool isRunning;

    public Countdown(float seconds, NoParameterDel onEnd, FloatParameterDel onUpdate = null)
    {
        time = seconds;
        this.onEnd = onEnd;
        this.onUpdate = onUpdate;
    }

    /// <summary>
    /// isReset starts again from zero; otherwise it goes on from where it stood.
    /// </summary>
    public void Start(bool isReset)
    {
        if (isReset)
        {
            nowTime = 0f;
        }
        isRunning = true;
    }

    public void Update()
    {
        if (!isRunning)
            return;

        nowTime += Time.deltaTime;
        float progress = time > 0f ? Mathf.Clamp01(nowTime / time) : 1f;
        if (onUpdate != null)
        {
            onUpdate(progress);
        }
        if (progress >= 1f)
        {
            isRunning = false;
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }
}
