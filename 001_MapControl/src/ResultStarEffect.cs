/*
 * Keeps a star count, a completion callback and a list of star effect objects. Init stores the
 * count and callback and switches every star object off; Play invokes the stored callback straight
 * away if there is one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultStarEffect : MonoBehaviour
{
    private NoParameterDel onEffectOver;

    private int starCount;

    [SerializeField]
    private List<GameObject> starEffectObjs = new List<GameObject>();

    public float ChangeTime = 0.3f;
    
    public void Init(int starCount, NoParameterDel onEffectOver)
    {
        this.onEffectOver = onEffectOver;
        this.starCount = starCount;

        //EffectOff
        for(int i = 0; i < starEffectObjs.Count; ++i)
        {
            starEffectObjs[i].SetActive(false);
        }
    }

    /// <summary>
    /// Init has to run first, because Play reads the callback that Init stores.
    /// </summary>
    public void Play()
    {
        if(onEffectOver != null)
            onEffectOver();
    }

    private IEnumerator EffectUpdate()
    {
        for (int i = 0; i < starEffectObjs.Count; ++i)
        {
            if (i < starCount)
            {
                starEffectObjs[i].SetActive(true);
                yield return new WaitForSeconds(ChangeTime);
                if(i < starCount -1)
                    starEffectObjs[i].SetActive(false);
            }
        }

        if (onEffectOver != null)
            onEffectOver();
    }
}
