/*
 * Shows a cat that is away on an adventure, refreshes the time left until its return every frame,
 * and lets the player call it back early for a coin cost read from the character list. With too
 * few coins, a text window offers to buy coins. Otherwise a release request is sent, and if a
 * reward comes back it is stored and this window closes. OnCloseAniEnd then opens the reward
 * window, which leads to the news screen, or goes to news directly when no reward was stored.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class MapStartAdventureWindow : WindowBase
{
    /*=============================================
    * Protected members
    *============================================*/
    protected int m_CatID;
    /// <summary>
    /// Parsed from the parameter's string with MapTimeManager.TIME_FORMAT; a string in any other
    /// format makes ParseExact throw.
    /// </summary>
    protected DateTime m_ReturnDate;
    /// <summary>
    /// The force_release_end_cost of the cat's CharacterList entry, compared against the user's
    /// coins in OnClick_Return.
    /// </summary>
    protected int m_Cost;

    /*=============================================
    * private members
    *============================================*/
    [SerializeField] Image iconChara;
    [SerializeField] Text txtLimit;
    [SerializeField] Text txtCost;

    const string TEXT_LIMIT = "あと{0:D2}:{1:D2}で帰還";
    const string TITLE_IN_COMMON = "コインが足りない！";
    const string TEXT_IN_COMMON_FAIL = "コインが不足しています\nコインを購入しますか";
    const string TEXT_IN_CHARA_REWARD = "\n{0} × {1}";

    /// <summary>
    /// Set only after a successful release; OnCloseAniEnd uses it to choose between the reward
    /// window and the news screen.
    /// </summary>
    ToTextAndPictWindowPara paraTP;

    /*=============================================
    * Event methods
    *============================================*/
    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        ToStartAdventureWindowPara gp = p as ToStartAdventureWindowPara;

        m_CatID = gp.CatID;
        m_ReturnDate = DateTime.ParseExact(gp.ReturnDate, MapTimeManager.TIME_FORMAT, null);


        m_Cost = DataManager.Instance.GetDataFromList<CharacterList>((CharacterList data) =>
        {
            return data.master_id == m_CatID;
        }).force_release_end_cost;

        // Cleared on open so that a reward stored during an earlier open cannot be shown again.
        paraTP = null;

        SetupUI();
    }

    /*=============================================
    * Protected / Private methods
    *============================================*/
    /// <summary>
    /// UIを設定する
    /// </summary>
    void SetupUI()
    {
        ResourcesLoader.Instance.LoadCharaIconSprite(iconChara, m_CatID);

        txtLimit.text = UpdateLimitTime();
        txtCost.text = m_Cost.ToString();
    }

    string UpdateLimitTime()
    {
        var nowTime = DataManager.Instance.GetData<ServerTime>().CulculatedNow;
        // Once the return time has passed the text shows 00:00. Before that it shows the hours and
        // minutes of the time left, so 1 hour 5 minutes gives 01:05.
        if (m_ReturnDate > nowTime)
        {
            TimeSpan ts = (m_ReturnDate - nowTime);

            return string.Format(TEXT_LIMIT, ts.Hours, ts.Minutes);
        }

        return string.Format(TEXT_LIMIT, 0, 0);
    }

    /// <summary>
    /// 毎フレーム呼ばれる関数
    /// </summary>
    void Update()
    {
        txtLimit.text = UpdateLimitTime();
    }


    /*====================================
    * public method
    *==================================*/
    /// <summary>
    /// 閉じるボタン押下時
    /// </summary>
    public void OnClick_Close()
    {
        paraTP = null;
        CloseWindow();
    }

    /// <summary>
    /// リターンボタン押下時
    /// </summary>
    public void OnClick_Return()
    {
        // The cost is refused only when it is strictly greater than the held coins; holding
        // exactly the cost is enough.
        if(m_Cost > DataManager.Instance.GetData<UserInfo>().coin)
        {
            ToTextWindowPara para = new ToTextWindowPara();
            para = new ToTextWindowPara(TITLE_IN_COMMON, TEXT_IN_COMMON_FAIL, 1,
                () =>
                {
                    MapUIManager.Instance.OpenPurchaseWindow(ObjKind.KIND_CREDIT);
                }
            );

            MapUIManager.Instance.Open<TextWindow>(para);

        }
        else
        {
            DoAdventureEnd();
        }
    }

    /// <summary>
    /// アドベンチャー終了処理
    /// </summary>
    void DoAdventureEnd()
    {
        if (!DataManager.Instance.IsUseLocalData)
        {
            Connections c = new Connections();
            c.RequestCharacterReleaseEnd(m_CatID, (List<RewardInfoData> result, bool isError) => 
            {
                if(!isError && result != null)
                {
                    // The window closes only when at least one entry comes back, and only the
                    // first entry and its first reward item are shown.
                    if (result.Count > 0)
                    {
                        RewardInfoData rd = result[0];
                        string text = rd.comment;

                        // A POPO reward shows only its name; any other reward kind adds a
                        // multiplied count after the name.
                        if (rd.reward_list[0].obj_kind != (int)ObjKind.POPO) //ぽぽの場合は個数をつけない
                        {
                            text += string.Format(TEXT_IN_CHARA_REWARD,
                                ObjData.ObjNameFromObjData(rd.reward_list[0]), rd.reward_list[0].obj_value);
                        }
                        else
                        {
                            text += string.Format("\n{0}", ObjData.ObjNameFromObjData(rd.reward_list[0]));
                        }

                        paraTP = new ToTextAndPictWindowPara("アイテム発見！", text, rd.reward_list[0],
                                                  TextWindowType.ButtonOK);

                        // The news screen opens after the reward window finishes closing.
                        paraTP.OnCloseAniEnd = () =>
                        {
                            //ニュース画面遷移
                            MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.News);
                        };

                        CloseWindow();
                    }
                }
            });
        }
    }

    public override void OnCloseAniEnd()
    {
        base.OnCloseAniEnd();

        if(paraTP != null)
        {
            MapUIManager.Instance.Open<TextAndPictWindow>(paraTP);
        }
        else
        {
            MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.News);
        }
    }
}
