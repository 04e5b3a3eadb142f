/*
 * Shows the window opened before a stage starts. On open it reads a ToStageWindowPara and fills in
 * the stage title, the turn or time limit, the mission list and the item counts, and it locks the
 * close and item buttons according to tutorial progress. Each item button either opens a purchase
 * window or toggles that item in the shared MapToPuzzleData.SelectItems list, which is emptied on
 * every open. The go and retry buttons both start the puzzle. Unless local data is in use, they
 * first check hearts and item stock and send a start request to the server. A slider for choosing
 * the stage id is shown only in local-data mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapStageWindiow : WindowBase
{
    /*=============================================
    * Protected members
    *============================================*/
    protected StageList m_StageData;

    /*=============================================
    * private members
    *============================================*/
    [SerializeField] Image selectColorBomb;
    /// <summary>
    /// Along with selectColorBomb, these highlight images keep each item's selected state: the
    /// enabled flag is toggled in step with SelectItems.
    /// </summary>
    [SerializeField] Image selectHammer;
    [SerializeField] Image selectAreaBomb;

    /// <summary>
    /// Its value is stage_id divided by maxStageID, so stage 10 of 50 gives 0.2, and OnChange turns
    /// the value back into a stage id.
    /// </summary>
    [SerializeField] Slider stageIDSlider;
    [SerializeField] Text txtStageID;

    [SerializeField] Text txtTurn;

    [SerializeField] GameObject btnGO;
    [SerializeField] GameObject btnRetry;

    [SerializeField] GameObject missions;

    /// <summary>
    /// UpdateItemCount fills these in order: item1 shows ColorBombDeploy, item2 LineBombDeploy and
    /// item3 SkillGaugeMax.
    /// </summary>
    [SerializeField] Text item1Count;
    [SerializeField] Text item2Count;
    [SerializeField] Text item3Count;

    [SerializeField]
    GameObject ClearMissionViewPrefab;
    ClearMissionView clearMissionView;

    /// <summary>
    /// Index 0 is the local position of the turn text and index 1 that of the missions container;
    /// this pair is used when the mission view has fewer than five children, and posItem3
    /// otherwise.
    /// </summary>
    List<Vector3> posItem2 = new List<Vector3>
    {
        new Vector3(0, 36, 0),
        new Vector3(-120, -28, 0),
    };
    List<Vector3> posItem3 = new List<Vector3>
    {
        new Vector3(0, 84.8f, 0),
        new Vector3(-120, -29, 0),
    };

    [SerializeField] GameObject objTextForSudden;

    /// <summary>
    /// 目標のオブジェクト項目（プレハブ：　[ 0 - ゲット、 1 - スコアアタック ]）
    /// </summary>
    [SerializeField] List<GameObject> objsForDifficulty;

    [SerializeField] Button btnClose;
    /// <summary>
    /// The tutorial code treats index 0 as the color bomb button, 1 as the line bomb button and 2
    /// as the skill gauge button, so at least three entries are expected.
    /// </summary>
    [SerializeField] List<Button> btnItems;

    const string TEXT_STAGE_ID = "ステージ {0}";
    const string TITLE_SUDDEND_STAGE = "猫と遊ぶ";
    const string TEXT_MISSION_TURN = "{0}ターン";
    const string TEXT_MISSION_TIME = "制限時間 {0}秒";
    /// <summary>
    /// Name of the child that stays visible on a locked item button; reopening a button shows every
    /// other child and hides this one.
    /// </summary>
    const string NAME_OBJ_KEY = "objKey";

    ToStageWindowPara para;
    /// <summary>
    /// Static, so it is shared by every instance, and recomputed from GetMaxStage on each open
    /// before the slider value is derived from it.
    /// </summary>
    static int maxStageID = 50;

    /*=============================================
    * Event methods
    *============================================*/
    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);

        // Selections from an earlier open are dropped, so the item list sent with the start
        // request begins empty.
        DataManager.Instance.MapToPuzzleData.SelectItems.Clear();

        para = p as ToStageWindowPara;

        // Only the easy and difficult values each switch on one objective object; any other
        // difficulty leaves both hidden.
        objsForDifficulty[0].SetActive(para.Difficulty == KindPuzzleDifficulty.easy);
        objsForDifficulty[1].SetActive(para.Difficulty == KindPuzzleDifficulty.difficult);

        // Set here because the slider value further down divides by it.
        maxStageID = GetMaxStage();
        m_StageData = para.StageData;

        // Runs after m_StageData is assigned because its score-attack branch reads the stage
        // category and id.
        ChangeButtonForTutorial();

        Debug.LogFormat("category:{0}, event:{1}, stage:{2}, maxstage:{3}",
                        m_StageData.category,
                        m_StageData.event_id, 
                        m_StageData.stage_id,
                        maxStageID
                        );

        // Only a return after a failed puzzle shows retry instead of go; both buttons lead to
        // OnClick_GO.
        if (para.OpenFrom == ToStageWindowPara.From.PuzzleFailure)
        {
            btnGO.SetActive(false);
            btnRetry.SetActive(true);
        }
        else
        {
            btnGO.SetActive(true);
            btnRetry.SetActive(false);
        }

        if (para.PCategory == PuzzleCategory.CatPuzzle)
        {
            txtStageID.text = TITLE_SUDDEND_STAGE;
            objTextForSudden.SetActive(true);
        }
        else
        {
            txtStageID.text = string.Format(TEXT_STAGE_ID, m_StageData.stage_id);
            objTextForSudden.SetActive(false);

        }
        // Places the slider at the stage's share of the range, for example stage 25 with 50 stages
        // gives 0.5.
        stageIDSlider.value = (float)m_StageData.stage_id / maxStageID;

        // A fresh mission view is created on each open and parented under the missions container;
        // it must exist before UpdateMissionView calls Clear and Init on it.
        clearMissionView = Instantiate(ClearMissionViewPrefab).GetComponent<ClearMissionView>();
        clearMissionView.transform.SetParent(missions.transform);



        UpdateMissionView();
        UpdateItemCount();

        // The child count of the mission view after it is filled picks the layout, so the
        // positions depend on UpdateMissionView having run first.
        if (clearMissionView.transform.childCount < 5)
        {
            txtTurn.transform.localPosition = posItem2[0];
            missions.transform.localPosition = posItem2[1];
        }
        else
        {
            txtTurn.transform.localPosition = posItem3[0];
            missions.transform.localPosition = posItem3[1];
        }

        // The slider stays visible only with local data and outside the puzzle scene; once it is
        // hidden, OnChange returns at once.
        if (!DataManager.Instance.IsUseLocalData || 
            SceneSwitch.Instance.NowScene == SceneSwitch.SceneID.Puzzle)
        {
            stageIDSlider.gameObject.SetActive(false);
        }

        // In local-data mode this syncs the stage id and title with the slider's current value.
        OnChange();
    }

    /*=============================================
    * public methods
    *============================================*/
    /// <summary>
    /// 閉じるボタン押下時
    /// </summary>
    public void OnClick_Close()
    {
        CloseWindow();

        // When opened inside the puzzle scene, closing also fades back to the map scene; from the
        // map only the window closes.
        if (SceneSwitch.Instance.NowScene == SceneSwitch.SceneID.Puzzle)
        {
            PuzzleUIManager.Instance.FadeIn(() =>
            {
                SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Map);
            });
        }
    }

    /// <summary>
    /// チュートリアル状態に沿ってボタンを制御
    /// </summary>
    void ChangeButtonForTutorial()
    {
        // 閉じるボタン制御
        if (DataManager.Instance.IsTutorial(2))
        {
            // While tutorial step 2 is active, neither the close button nor the back button may
            // close the window.
            btnClose.interactable = false;
            IsCanCloseByBackButton = false;
        }
        else
        {
            btnClose.interactable = true;
            IsCanCloseByBackButton = true;
        }

        // アイテムボタン制御
        for (int i = 0; i < btnItems.Count; i++)
        {
            // Button i is locked when tutorial step 10 + i or step 2 is active and the main stage
            // id is at most 6 + i. For example, with i = 1, step 11 active and main stage 7, the
            // test 7 > 7 is false, so the button is locked.
            bool isInteractable = (DataManager.Instance.IsTutorial(10 + i)
                                    || DataManager.Instance.IsTutorial(2)) 
                && !(DataManager.Instance.MainStageData.stage_id > 6 + i);

            btnItems[i].interactable = !isInteractable;

            // A locked button shows only its objKey child and hides the rest.
            if (isInteractable)
            {
                for (int j = 0; j < btnItems[i].transform.childCount; j++)
                {
                    GameObject obj = btnItems[i].transform.GetChild(j).gameObject;
                    obj.SetActive(obj.name == NAME_OBJ_KEY);
                }
            }
        }

        // On score-attack stages 6, 7 and 8, if the matching tutorial step is active, one item
        // button is reopened, its normal children are shown again and the hint for that item is
        // opened. This overrides the lock set just above.
        if (m_StageData.category == (int)PuzzleCategory.ScoreAttack)
        {
            if (m_StageData.stage_id == 6
                && DataManager.Instance.IsTutorial(10))
            {
                Button btn = btnItems[0];

                // チュートリアル明示１表示
                BaseUIManager.Instance.OpenTutorial(KindTutorial.UseColorBomb);

                btn.interactable = true;

                for (int j = 0; j < btn.transform.childCount; j++)
                {
                    GameObject obj = btn.transform.GetChild(j).gameObject;
                    obj.SetActive(obj.name != NAME_OBJ_KEY);
                }
            }
            else if (m_StageData.stage_id == 7
                && DataManager.Instance.IsTutorial(11))
            {
                Button btn = btnItems[1];

                // チュートリアル明示１表示
                BaseUIManager.Instance.OpenTutorial(KindTutorial.UseLineBomb);

                btn.interactable = true;

                for (int j = 0; j < btn.transform.childCount; j++)
                {
                    GameObject obj = btn.transform.GetChild(j).gameObject;
                    obj.SetActive(obj.name != NAME_OBJ_KEY);
                }
            }
            else if (m_StageData.stage_id == 8
                && DataManager.Instance.IsTutorial(12))
            {
                Button btn = btnItems[2];

                // チュートリアル明示１表示
                BaseUIManager.Instance.OpenTutorial(KindTutorial.UseSkillGaugeMax);

                btn.interactable = true;

                for (int j = 0; j < btn.transform.childCount; j++)
                {
                    GameObject obj = btn.transform.GetChild(j).gameObject;
                    obj.SetActive(obj.name != NAME_OBJ_KEY);
                }
            }
        }


    }

    /// <summary>
    /// 挑戦ボタン押下時(BtnRetry)
    /// </summary>
    public void OnClick_Retry()
    {
        OnClick_GO();
    }

    /// <summary>
    /// 挑戦ボタン押下時(BtnGo)
    /// </summary>
    public void OnClick_GO()
    {
        var eventInfo = DataManager.Instance.CurrentEventData;
        // Evaluated before the request is sent and captured by the callback, so the event state
        // stored is the one at the moment of the press.
        bool isSmallEvent = eventInfo != null && 
                            eventInfo.State == CurrentEventState.Open &&
                            eventInfo.evntType == EventType.SmallEvent;

        // Local-data mode jumps to the chosen test stage with no server request and no heart or
        // item check.
        if (DataManager.Instance.IsUseLocalData)
        {
            DataManager.Instance.MapToPuzzleData.SetTestStageID(m_StageData.stage_id);
            GoToPuzzle();
        }
        else
        {
            if (!CheckPuzzleStart()) return;

            Connections c = new Connections();
            c.PuzzleStart(m_StageData, DataManager.Instance.MapToPuzzleData.SelectItems,
                (PuzzleStart ps, bool isError) =>
                {
                    // On a request error nothing else happens and the window stays open.
                    if (isError) return;

                    // The master row is matched by the stage id returned from the server, not by
                    // m_StageData.
                    MasterStage data = DataManager.Instance.GetDataFromList<MasterStage>((MasterStage ms) =>
                    {
                        return ms.stage_id == ps.stage.stage_id;
                    });

                    DataManager.Instance.MapToPuzzleData.SetPuzzleStartData(ps, data, isSmallEvent, GetALLCatScoreBounds());

                    GoToPuzzle();
                });
        }
    }

    /// <summary>
    /// スライダー押下時
    /// </summary>
    public void OnChange()
    {
        // Only the local-data slider drives the stage id; in any other mode this handler changes
        // nothing.
        if (!DataManager.Instance.IsUseLocalData) return;

        if (!stageIDSlider.gameObject.activeSelf)
            return;

        // The slider value is scaled, truncated and then clamped. For example, 0.19 with 50 stages
        // gives 9.5, which is cast to 9, and a value of 0 is raised to 1.
        m_StageData.stage_id = Mathf.Clamp(
            (int)(stageIDSlider.value * maxStageID), 1, maxStageID+1);

        if (para.PCategory == PuzzleCategory.CatPuzzle)
        {
            txtStageID.text = TITLE_SUDDEND_STAGE;
            objTextForSudden.SetActive(true);
        }
        else
        {
            txtStageID.text = string.Format(TEXT_STAGE_ID, m_StageData.stage_id);
            objTextForSudden.SetActive(false);
        }
    }

    /// <summary>
    /// スライダーがポインターアップされた時
    /// </summary>
    public void OnPointerUp_Slider()
    {
        // The mission view is rebuilt only when the slider is released, not on every value change.
        UpdateMissionView();
    }

    /// <summary>
    /// アイテムの選択ボタン押下時（ColorBomb）
    /// </summary>
    public void OnClick_SelectItemColorBomb()
    {
        // With no stock, the press opens the purchase window instead of selecting. Otherwise it
        // closes any puzzle tutorial window and toggles both the highlight and the item's entry in
        // SelectItems, so the two stay matched.
        if (GetItemCount(Item.ColorBombDeploy) <= 0)
        {
            BuyItem(Item.ColorBombDeploy);
        }
        else
        {
            BaseUIManager.Instance.Close<PuzzleTutorialWindow>();

            selectColorBomb.enabled = !selectColorBomb.enabled;

            if (selectColorBomb.enabled)
                DataManager.Instance.MapToPuzzleData.SelectItems.Add(Item.ColorBombDeploy);
            else
                DataManager.Instance.MapToPuzzleData.SelectItems.Remove(Item.ColorBombDeploy);
        }
    }


    /// <summary>
    /// アイテムの選択ボタン押下時！（Hummer）
    /// </summary>
    public void OnClick_SelectItemHammer()
    {
        // Same pattern as the color bomb, but for the SkillGaugeMax item behind the hammer
        // highlight.
        if (GetItemCount(Item.SkillGaugeMax) <= 0)
        {
            BuyItem(Item.SkillGaugeMax);
        }
        else
        {
            BaseUIManager.Instance.Close<PuzzleTutorialWindow>();

            selectHammer.enabled = !selectHammer.enabled;

            if (selectHammer.enabled)
                DataManager.Instance.MapToPuzzleData.SelectItems.Add(Item.SkillGaugeMax);
            else
                DataManager.Instance.MapToPuzzleData.SelectItems.Remove(Item.SkillGaugeMax);
        }
    }


    /// <summary>
    /// アイテムの選択ボタン押下時！（AreaBomb）
    /// </summary>
    public void OnClick_SelectItemAreaBomb()
    {
        // Same pattern, here for the LineBombDeploy item behind the area bomb highlight.
        if (GetItemCount(Item.LineBombDeploy) <= 0)
        {
            BuyItem(Item.LineBombDeploy);
        }
        else
        {
            BaseUIManager.Instance.Close<PuzzleTutorialWindow>();

            selectAreaBomb.enabled = !selectAreaBomb.enabled;

            if (selectAreaBomb.enabled)
                DataManager.Instance.MapToPuzzleData.SelectItems.Add(Item.LineBombDeploy);
            else
                DataManager.Instance.MapToPuzzleData.SelectItems.Remove(Item.LineBombDeploy);
        }
    }

    void UpdateMissionView()
    {

        // Mission data is looked up by category, event id and stage id; for cat puzzles it is
        // replaced just below.
        var currentSelectStageData = NewPuzzleStageDatas.Instance.GetStageData((PuzzleCategory)m_StageData.category,
                                                                             m_StageData.event_id, 
                                                                             m_StageData.stage_id);
        


        if (para.PCategory == PuzzleCategory.CatPuzzle)
        {
            // For cat puzzles, the tareget_score of the TimeAttack StageList entry that is found
            // is used as the key into the time puzzle data.
            int param = DataManager.Instance.GetDataFromList<StageList>((StageList sl) =>
            {
                return sl.category == (int)PuzzleCategory.TimeAttack;
            }).tareget_score;
            
            currentSelectStageData = NewPuzzleStageDatas.Instance.GetTimePuzzleData(param);
        }
        
        clearMissionView.Clear();
        clearMissionView.Init(currentSelectStageData, clearMissionView.transform);

        // For time puzzles MoveCount is shown as the limit in seconds; for other puzzles it is
        // shown as the number of turns.
        if (!currentSelectStageData.ClearMission.IsTimePuzzle)
        {
            txtTurn.text = string.Format(TEXT_MISSION_TURN, currentSelectStageData.ClearMission.MoveCount);
        }
        else
        {
            txtTurn.text = string.Format(TEXT_MISSION_TIME, currentSelectStageData.ClearMission.MoveCount);
        }
    }

    /// <summary>
    /// アイテムの数を更新する
    /// </summary>
    void UpdateItemCount()
    {
        item1Count.text = GetItemCount(Item.ColorBombDeploy).ToString();
        item2Count.text = GetItemCount(Item.LineBombDeploy).ToString();
        item3Count.text = GetItemCount(Item.SkillGaugeMax).ToString();
    }

    /// <summary>
    /// パズルスタートができるかどうか
    /// </summary>
    /// <returns></returns>
    bool CheckPuzzleStart()
    {
        // The checks stop at the first failure. Hearts at zero or below open the heart shortage
        // window. Otherwise each selected item's stock is looked up, and the first item with none
        // opens a text window naming it.
        UserInfo userInfo = DataManager.Instance.GetData<UserInfo>();

        if (userInfo.heart <= 0)
        {
            BaseUIManager.Instance.Open<MapHeartShortageWindow>();
            return false;
        }

        List<Item> itemList = DataManager.Instance.MapToPuzzleData.SelectItems;

        foreach (Item _item in itemList)
        {
            PlayerItem playerItem = DataManager.Instance.GetDataFromList<PlayerItem>((PlayerItem item) =>
            {
                return item.ItemType == _item;
            });

            if (playerItem.obj_value <= 0) 
            {
                BaseUIManager.Instance.Open<TextWindow>(
                    new ToTextWindowPara("XXX", "Item : " + _item + "か足りません！"));

                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// パズル画面へ遷移
    /// </summary>
    void GoToPuzzle()
    {
        // The window closes and the BGM fades out before the screen fade; the scene change to the
        // puzzle waits for the fade callback.
        CloseWindow();


        SoundManager.Instance.BGMFabeOut();

        // フェードイン→OnFadeOut⇒パズルへ
        BaseUIManager.Instance.FadeIn(() =>
        {
            SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Puzzle);
        });
    }

    /// <summary>
    /// 所持アイテムの数を返す
    /// </summary>
    /// <param name="_item">アイテム</param>
    /// <returns></returns>
    int GetItemCount(Item _item)
    {
        // Returns obj_value of the PlayerItem whose ItemType matches the requested item.
        return DataManager.Instance.GetDataFromList<PlayerItem>((PlayerItem item) =>
        {
            return item.ItemType == _item;
        }).obj_value;
    }

    /// <summary>
    /// アイテムを購入
    /// </summary>
    /// <param name="_item">アイテム</param>
    void BuyItem(Item _item)
    {
        // The purchase window's callback refreshes the count texts, so stock bought there shows at
        // once.
        BaseUIManager.Instance.Open<ItemPurchaseWindow>(new ToItemPurchasePara(_item, () =>
        {
            UpdateItemCount();
        }));
    }

    /// <summary>
    /// Counts the master stage rows with category 1; that count becomes the top of the slider's
    /// range.
    /// </summary>
    int GetMaxStage()
    {
        int res = 0;
        List<MasterStage> list = DataManager.Instance.GetDataList<MasterStage>();

        foreach(MasterStage data in list)
        {
            if(data.category == 1)
            {
                res++;
            }
        }

        return res;
    }
    public override void OnClickBackButton()
    {
        // Back behaves like the close button, including the fade back to the map when in the
        // puzzle scene.
        OnClick_Close();
        base.OnClickBackButton();
    }
    public override void OnClickBackButtonCantUse()
    {
        // Passes the refused back press to the tutorial handler before the base handling.
        BaseUIManager.Instance.OnClickBackInTutorial();
        base.OnClickBackButtonCantUse();
    }

    int GetALLCatScoreBounds()
    {
        // Returns the user's chara_level_bonus, which OnClick_GO passes into the puzzle start
        // data.
        UserInfo userInfo = DataManager.Instance.GetData<UserInfo>();
        return userInfo.chara_level_bonus;
    }
}
