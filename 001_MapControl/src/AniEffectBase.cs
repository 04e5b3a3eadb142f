/*
 * Effect whose Play also restarts an inspector-named Animator state, hashed once in Init, on top
 * of the EffectBase timers.
 */
using UnityEngine;

/// <summary>
/// アニメーションエフェクトの基礎クラス
/// </summary>
public class AniEffectBase : EffectBase {

    [SerializeField]
    private Animator animator;
    [SerializeField]
    private string aniName;

    private int stateNameHash;

    public override void Init(EffectManager.Name _name, float liveTime, float callbackTime) {
        base.Init(_name, liveTime, callbackTime);

        stateNameHash = Animator.StringToHash(aniName);
    }
    public override void Play(Callback callback) {
        base.Play(callback);
        // Restarts layer 0 from time 0 even when base.Play returned early because the effect was
        // already live.
        if (animator != null)
            animator.Play(stateNameHash, 0, 0);
    }

}
