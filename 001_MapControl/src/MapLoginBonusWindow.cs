/*
 * Runs the login bonus pick. Each slot in objCats hides one entry from LoginBonusData.result_list,
 * and the player taps slots to open them, with as many picks as there are entries flagged
 * is_present. SetupUI fills the slots and records the present indexes in isBonusNums. OnClick_item
 * makes each pick land on a reward by swapping the tapped slot's contents with an unpicked reward
 * slot. After the last pick, WaitOpenAniEnd waits out the open animation, OpenAllIcon reveals the
 * rest, and SetActiveGetEffect lights the reward slots and shows the done objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapLoginBonusWindow : WindowBase
{
    [SerializeField] private List<GameObject> objCats;
    [SerializeField] private Text txtTap;
    [SerializeField] private GameObject objsDone;
    [SerializeField] private GameObject objsForNormal;
    [SerializeField] private GameObject ObjsForVip;

    protected ToLoginBonusWindowPara m_Parameter;

    private const string NAME_OBJ_ITEM = "Item_Sprite";
    private const string NAME_TRIGGER_OPEN = "OpenTrigger";
    private const string NAME_OBJ_EFFECT = "Effect";
    private const string NAME_ITEM_VALUE = "Value";
    private const string NAME_ANI_OPEN = "IconLoginBonusOpen";
    private const string TEXT_TAP_NO_VIP = "タップして選ぼう";
    private const string TEXT_TAP_VIP = "VIP特典\n";
    private const string TEXT_TAP_VIP_FIRST = "毎日2回選べるよ！";
    private const string TEXT_TAP_VIP_SECOND = "もう一度選べるよ";
    private const string TEXT_ITEM_VALUE = "x{0}";
    
    /// <summary>
    /// SetupUI fills these per-slot lists in objCats order, so index i refers to the same slot in
    /// each.
    /// </summary>
    private List<SpriteRenderer> imageItems = new List<SpriteRenderer>();
    private List<TextMeshPro> valueItems = new List<TextMeshPro>();
    private List<Animator> aniIcons = new List<Animator>();
    /// <summary>
    /// Indexes of slots holding a reward; OnClick_item swaps entries so that every picked slot ends
    /// up in this list.
    /// </summary>
    private List<int> isBonusNums = new List<int>();
    private List<GameObject> objEffects = new List<GameObject>();
    /// <summary>
    /// Slot indexes tapped so far, in tap order.
    /// </summary>
    private List<int> selectNumbers = new List<int>();
    /// <summary>
    /// Number of picks made, compared with valueBonus to end the round.
    /// </summary>
    private int valueSelect;

    /// <summary>
    /// Picks allowed, equal to the number of is_present entries.
    /// </summary>
    private int valueBonus
    {
        get
        {
            return isBonusNums.Count;
        }
    }

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        m_Parameter = p as ToLoginBonusWindowPara;
        SetupUI();
        valueSelect = 0;
    }

    private void SetupUI()
    {
        var userInfo = DataManager.Instance.GetData<UserInfo>();
        // A non-null vip_limit_date selects the VIP layout and prompt.
        if (userInfo.vip_limit_date != null)
        {
            txtTap.text = TEXT_TAP_VIP + TEXT_TAP_VIP_FIRST;
            objsForNormal.SetActive(false);
            ObjsForVip.SetActive(true);
        }
        else
        {
            txtTap.text = TEXT_TAP_NO_VIP;
            objsForNormal.SetActive(true);
            ObjsForVip.SetActive(false);
        }
        
        objsDone.SetActive(false);
        
        var bonusData = m_Parameter.BonusData.result_list;
        // Slots and results must pair one to one; on a mismatch the slots are left unfilled.
        if (objCats.Count != bonusData.Count)
        {
            Debug.LogError("No equal Number of Bonus!");
            return;
        }

        for (var i = 0; i < objCats.Count; i++)
        {
            var imageItem = objCats[i].transform.FindChild<SpriteRenderer>(NAME_OBJ_ITEM);
            var eff = objCats[i].transform.FindChild<Transform>(NAME_OBJ_EFFECT).gameObject;
            var valueObj = imageItem.transform.FindChild<TextMeshPro>(NAME_ITEM_VALUE);
            
            if ( imageItem == null || eff == null || valueObj == null)
            {
                Debug.LogError("Miss Getting Item!");
                return;
            }

            var ani = objCats[i].GetComponent<Animator>();
            ResourcesLoader.Instance.LoadIconSprite(imageItem, bonusData[i].Obj);
            // A count of 1 hides the value label; larger counts show x{n}.
            if (bonusData[i].obj_value == 1)
            {
                valueObj.gameObject.SetActive(false);
            }
            else
            {
                valueObj.text = string.Format( TEXT_ITEM_VALUE, bonusData[i].obj_value);
            }
            eff.SetActive(false);

            if (bonusData[i].is_present)
            {
                isBonusNums.Add(i);
            }
            imageItems.Add(imageItem);
            aniIcons.Add(ani);
            objEffects.Add(eff);
            valueItems.Add(valueObj);
        }
    }

    public void OnClick_item(int number)
    {
        // A tap is ignored once all picks are used, or on a slot whose animator is already in the
        // open state.
        if (valueSelect == valueBonus ||
            aniIcons[number].GetCurrentAnimatorStateInfo(0).IsName(NAME_ANI_OPEN))
        {
            return;
        }

        valueSelect++;
        selectNumbers.Add(number);

        // The tapped slot holds no reward, so find the first reward slot not yet picked. For
        // example, with isBonusNums [2,4], tapping 0 swaps slot 0 with slot 2 and leaves
        // isBonusNums [4,0].
        if (!isBonusNums.Exists(n => n == number))
        {
            var count = 0;
            while (selectNumbers.Exists(n => n == isBonusNums[count]))
            {
                count++;
                // If every reward slot is already picked, nothing can be swapped and the window
                // closes.
                if (count >= isBonusNums.Count)
                {
                    Debug.Log("Miss Change!!");
                    // Prevent miss
                    CloseWindow();
                    return;
                }
            }

            var sprite = imageItems[number].sprite;
            var value = valueItems[number].text;
            var activeValue = valueItems[number].gameObject.activeInHierarchy;

            imageItems[number].sprite = imageItems[isBonusNums[count]].sprite;
            valueItems[number].text = valueItems[isBonusNums[count]].text;
            
            imageItems[isBonusNums[count]].sprite = sprite;
            valueItems[isBonusNums[count]].text = value;

            // Label visibility is swapped too, so a hidden count of 1 moves with its sprite.
            valueItems[number].gameObject
                .SetActive(valueItems[isBonusNums[count]].gameObject.activeInHierarchy);
            valueItems[isBonusNums[count]].gameObject.SetActive(activeValue);

            // The reward now sits in the tapped slot, so the list is updated to match.
            isBonusNums.RemoveAt(count);
            isBonusNums.Add(number);
        }
        
        aniIcons[number].SetTrigger(NAME_TRIGGER_OPEN);
        
        // On the last pick, the rest are revealed once this slot's open animation ends; otherwise
        // the second-pick prompt is shown.
        if (valueSelect == valueBonus)
        {
            StartCoroutine(WaitOpenAniEnd(aniIcons[number], OpenAllIcon));
        }
        else
        {
            txtTap.text = TEXT_TAP_VIP + TEXT_TAP_VIP_SECOND;
        }
    }

    public void OpenAllIcon()
    {
        // index ends as the last slot triggered here, and its animation is the one awaited; if
        // every slot is already open, it stays 0.
        var index = 0;
        for (int i = 0; i < aniIcons.Count; i++)
        {
            if (!aniIcons[i].GetCurrentAnimatorStateInfo(0).IsName(NAME_ANI_OPEN))
            {
                index = i;
                aniIcons[i].SetTrigger(NAME_TRIGGER_OPEN);
            }
        }

        StartCoroutine(WaitOpenAniEnd(aniIcons[index], SetActiveGetEffect));
    }

    private IEnumerator WaitOpenAniEnd(Animator ani, NoParameterDel callback)
    {
        while (true)
        {
            var state = ani.GetCurrentAnimatorStateInfo(0);
            // Yields one frame at a time until the animator is in the open state and has played it
            // through, with normalizedTime reaching 1.
            if (!state.IsName(NAME_ANI_OPEN) || state.normalizedTime < 1.0f)
            {
                yield return null;   
            }
            else
            {
                break;
            }
        }
        
        callback();
    }

    private void SetActiveGetEffect()
    {
        var cntObjEffect = 0;
        
        for (int i = 0; i < objEffects.Count; i++)
        {
            // Effects go only on reward slots, at most valueBonus of them.
            if (isBonusNums.Exists(n => n == i))
            {
                objEffects[i].SetActive(true);
                cntObjEffect++;
                if (cntObjEffect == valueBonus)
                {
                    break;
                }
            }
        }
        
        objsDone.SetActive(true);
    }

    public override void OnCloseAniEnd()
    {
        // Before the base handling, asks MapUIManager to open the login bonus window with
        // LoginBonusType.max.
        MapUIManager.Instance.OpenLoginBonusWindow(LoginBonusType.max);
        base.OnCloseAniEnd();
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }
}


public class ToLoginBonusWindowPara : WindowParameter
{
    public LoginBonusData BonusData;

    public ToLoginBonusWindowPara(LoginBonusData data)
    {
        BonusData = data;
    }
}
