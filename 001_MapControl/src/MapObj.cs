/*
 * Base behaviour for a clickable map object. Init stores its master data and finds the Animator
 * and a "skin" sprite. Appear, click and disappear each enable the Animator, play a named state
 * and an effect, and for appear and click a timer disables the Animator again. An enabled Animator
 * therefore marks an animation in progress and blocks new click animations. SetStatusByAreaStatus
 * ties the object to an Area, whose status also gates clicks.
 */
using DeviceKit;
using System.Collections.Generic;
using UnityEngine;

// マップオブジェクトのベースクラス
public class MapObj : MonoBehaviour {

    public delegate void OnClickDel(MapObj m);
    public OnClickDel OnClickEvent;

    public EffectManager.Name AppearEffect = EffectManager.Name.MapObjAppear_Normal;
    public EffectManager.Name ClickEffect = EffectManager.Name.None;
    public EffectManager.Name DisappearEffect = EffectManager.Name.MapObjAppear_Normal;

    /// <summary>
    /// Delay before DeleteObj destroys the object, which gives the Disappear animation time to
    /// play.
    /// </summary>
    private float _destroytime = 5f;

    public float _aniTime = 2f;
    /// <summary>
    /// anim in time.　 //clickするときのFX終わる時間を受け取る
    /// </summary>
    private float _clickaniTime = 1f;

    private Animator _Animator;
    private List<SpriteRenderer> allSprite = new List<SpriteRenderer>();
    private Area area;
    private GameObject skin;

    #region public
    public int ID { get { return MData.id; } }
    public MasterMapobject MData{get;private set;}

    /// <summary>
    /// データ更新に使う
    /// </summary>
    /// <param name="mmo"></param>
    public void Init(MasterMapobject mmo)
    {
        MData = mmo;

        // When _aniTime is 0 or less the Animator is never fetched, so no appear, disappear or
        // click animation plays; otherwise it stays off until one is triggered.
        if (_aniTime > 0)
        {
            _Animator = GetComponent<Animator>();
            if (_Animator != null)
                _Animator.enabled = false;
        }
        // Sprites are collected once here, and SetStatusByAreaStatus tints only these, so Init
        // must come first. The first sprite named "skin" anchors the effects.
        allSprite = THelper.GetAllComponents<SpriteRenderer>(gameObject);
        for(int i=0; i<allSprite.Count; i++)
        {
            if (allSprite[i].name == "skin")
            {
                skin = allSprite[i].gameObject;
                break;
            }
        }
    }

    public void PlayAppearEffect()
    {
        if (AppearEffect != EffectManager.Name.None)
        {
            EffectManager.Instance.Play(AppearEffect, GetEffectPos());
        }
        if (_Animator != null)
        {
            _Animator.enabled = true;
            _Animator.Play("Appear", 0, 0.0f);
        }
        SoundManager.Instance.PlaySE(SE.SE_010);

        // The Animator is switched off after _aniTime seconds, which allows click animations
        // again.
        AutoTimer.Instance.AddDelay(_aniTime, () =>
        {
            if (_Animator != null)
                _Animator.enabled = false;
        });
    }

    //以下、MapObjManager.csからしか直接呼ばれていない//
    //---------------------------------------------//

    // 削除する
    public void DeleteObj()
    {
        if (DisappearEffect != EffectManager.Name.None)
        {
            EffectManager.Instance.Play(DisappearEffect, GetEffectPos());
        }
        if (_Animator != null)
        {
            _Animator.enabled = true;
            _Animator.Play("Disappear", 0, 0.0f);
        }
        SoundManager.Instance.PlaySE(SE.SE_010);
        Destroy(gameObject, _destroytime);
    }

    public void SetStatusByAreaStatus( Area area)
    {
        this.area = area;
        Color c = area.GetColor();
        foreach (var sprite in allSprite)
            sprite.color = c;
    }
    #endregion //public

    //クリック時の演出を送信する
    private void OnMouseUpAsButton()
    {
        if(THelper.IsPointerOverGameObject())
        {
            return;
        }
        // Clicks pass only when no area is set, or when the area is unlocking or playing.
        if (area != null && area.NowStatus != Area.Status.NowInUnlocking  && area.NowStatus != Area.Status.NowPlaying)
        {
            // 猫パズル終われたステージを表示して、他のところをクリック出来ない
            return;
        }

        OnClick();
    }
    //---------------------------------------------//


    //ここまで

    void OnClick()
    {
        // Listeners hear every click, even while a running animation blocks the click effect
        // below.
        if (OnClickEvent != null)
        {
            OnClickEvent(this);
        }

        // まだ再生中(Animatorが動いている)場合は、もっと再生しない
        if (_Animator == null || _Animator.enabled == true)
            return;

        // エフェクト名屋外の場合には表示
        if (ClickEffect != EffectManager.Name.None)
        {
            // The click effect plays at the object's own position, not at the skin anchor that
            // appear and disappear use.
            EffectManager.Instance.Play(ClickEffect, transform.position);
        }

        _Animator.enabled = true;
        _Animator.Play("Click", 0, 0.0f);
        // One second later by default, the Animator is disabled, which ends the busy state.
        AutoTimer.Instance.AddDelay(_clickaniTime, () =>
        {
            if (_Animator != null)
                _Animator.enabled = false;
        });
    }

    Vector3 GetEffectPos(){
        if (skin != null) return skin.transform.position;
        return transform.position;
    }

}
