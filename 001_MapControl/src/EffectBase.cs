/*
 * Pooled effect driven by two countdowns. Init stores the total and callback times and hides the
 * object; Play arms a callback, copies those times into the countdowns and shows the object;
 * Update then counts both down each frame. When the callback countdown passes zero, the callback
 * fires once. When the live countdown passes zero, the effect hands itself to EffectManager's
 * cache or is destroyed. Being live means the GameObject is active, so the timers only run while
 * it is shown.
 */
using UnityEngine;

/// <summary>
/// エフェクトの基礎クラス
/// エフェクトにしか使わない機能が入ってる
/// </summary>
public class EffectBase : MonoBehaviour {

    public delegate void Callback(EffectBase e);

    public EffectManager.Name EffectName {
        get;
        private set;
    }

    //全体の時間
    protected float liveTime;
    public float LiveTime {
        get { return liveTime; }
    }
    //コールバックの時間
    float callbackTime;
    public float CallbackTime {
        get { return callbackTime; }
    }

    //今の時間
    protected float now_liveTime;
    protected float now_callbackTime;

    //アクティブだったら
    public bool IsLive {
        get { return gameObject.activeSelf; }
    }

    //コールバック関数
    protected Callback callback;
    //エフェクトが破棄される時のコールバック
    protected Callback onDestory;

    /// <summary>
    /// Gives the fraction of live time remaining, since now_liveTime counts down: with liveTime 2,
    /// after 0.5 s it is 1.5 / 2 = 0.75.
    /// </summary>
    public float LiveTimePercentage {
        get { return Mathf.Clamp01(now_liveTime/liveTime); }
    }

    [HideInInspector]
    public bool IsCanCache = true;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_name">エフェクト名</param>
    /// <param name="liveTime">全体の時間</param>
    /// <param name="callbackTime">コールバックの時間</param>
    public virtual void Init(EffectManager.Name _name, float liveTime, float callbackTime) {

        EffectName = _name;

        this.liveTime = liveTime;
        this.callbackTime = callbackTime;

        gameObject.SetActive(false);

    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    public virtual void Play(Callback callback) {

        // The callback is replaced even when the effect is already live, but the countdowns are
        // then left unchanged.
        this.callback = callback;

        if(IsLive)
            return;

        now_liveTime    = liveTime;
        now_callbackTime = callbackTime;

        gameObject.SetActive(true);

    }

    /// <summary>
    /// 即座にキャッシュに更新する
    /// </summary>
    public virtual void StopImmediately() {
        EnterTheCache();
    }

    /// <summary>
    /// Fires any pending callback at once and hides the object without going through EnterTheCache,
    /// so neither onDestory nor EffectManager.EnterToCache is called.
    /// </summary>
    public virtual void Release() {
        if (callback != null) {
            callback(this);
            callback = null;
        }

        gameObject.SetActive(false);

    }

    /// <summary>
    /// 終了までの時間をセットする
    /// </summary>
    /// <param name="newTime">新しい時間</param>
    public void SetLiveTime(float newTime) {
        if(IsLive) {
            now_liveTime = newTime;
            now_callbackTime = newTime;
        }
    }
    public void SetMaxLiveTime(float newTime) {
        if(IsLive) {
            liveTime = newTime;
        }
    }

    protected virtual void Update() {

        if(callback != null) {

            // A callbackTime of 0 fires on the first Update with a positive deltaTime; a negative
            // one never fires.
            if(now_callbackTime >= 0.0f) {
                now_callbackTime -= Time.deltaTime;

                if(now_callbackTime < 0.0f) {
                    callback(this);
                    callback = null;
                }

            }

        }


        if(now_liveTime >= 0.0f) {

            now_liveTime -= Time.deltaTime;

            if(now_liveTime < 0.0f) {
                EnterTheCache();
            }

        }

    }

    /// <summary>
    /// キャッシュに保存する
    /// </summary>
    protected virtual void EnterTheCache() {

        if(!IsLive || EffectManager.Instance == null || gameObject == null)
            return;

        if(onDestory != null)
            onDestory(this);

        if(IsCanCache) {
            EffectManager.Instance.EnterToCache(this);
        } else {
            Destroy(gameObject);
        }
    }

    //今のコールバックを返す
    public EffectBase.Callback GetCallback() {
        return callback;
    }
}
