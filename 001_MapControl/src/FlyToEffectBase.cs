/*
 * Moves a cached effect in a straight line from where it stands at SetTarget to a world target,
 * arriving once CallbackTime seconds have passed, then calls onArrive once. Init clears any flight
 * left over from an earlier use before the base setup runs. Update moves the effect first and then
 * lets the base Update run.
 */
using UnityEngine;

/// <summary>
/// An effect that flies from where it was played to a target in CallbackTime seconds, then calls onArrive.
/// </summary>
public class FlyToEffectBase : EffectBase
{
    private Vector3 fromPos;
    private Vector3 targetPos;
    private NoParameterDel onArrive;
    private float nowFlyTime;
    private bool isFlying;

    public override void Init(EffectManager.Name _name, float liveTime, float callbackTime)
    {
        isFlying = false;
        onArrive = null;
        base.Init(_name, liveTime, callbackTime);
    }

    public void SetTarget(Vector3 worldTarget, NoParameterDel onArrive)
    {
        fromPos = transform.position;
        targetPos = worldTarget;
        this.onArrive = onArrive;
        nowFlyTime = 0f;
        isFlying = true;
    }

    protected override void Update()
    {
        if (isFlying)
        {
            nowFlyTime += Time.deltaTime;
            // Linear progress. For example, with CallbackTime 0.6 and 0.3 seconds flown, t is 0.5,
            // the halfway point. A zero or negative CallbackTime jumps straight to the target.
            float t = CallbackTime > 0f ? Mathf.Clamp01(nowFlyTime / CallbackTime) : 1f;
            transform.position = Vector3.Lerp(fromPos, targetPos, t);
            if (t >= 1f)
            {
                isFlying = false;
                // The callback is cleared before it is called, so a callback that sets a new
                // target keeps its new onArrive.
                NoParameterDel arrive = onArrive;
                onArrive = null;
                if (arrive != null)
                    arrive();
            }
        }
        base.Update();
    }
}
