/*
 * Shows the failure screen when a puzzle ends without being cleared. It fills in the continue
 * price and bonus, rebuilds the mission list from the parameter's targets, and offers a continue
 * or a close. A continue spends coins through a server request; on success it updates the shared
 * data, sets isContinue and closes, and OnCloseAniEnd then calls the parameter's continue
 * callback. Without a continue, closing first goes through the puzzle finish request, and
 * OnCloseAniEnd opens the stage window for the same stage. In stage test mode the end of the
 * opening animation switches scene instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PuzzleFailedWindow : WindowBase
{
    [SerializeField]
    Text coin;


    [SerializeField]
    GameObject continueObj;

    [SerializeField]
    private Transform missions;

    [SerializeField]
    private Text txtTitle;
    [SerializeField]
    private Text addValue;
    [SerializeField]
    private Image IconAddValue;
    [SerializeField]
    private List<Sprite> pictIconMissions;

    /// <summary>
    /// OnCloseAniEnd reads this to choose between resuming play and returning to the stage window;
    /// only a successful continue sets it.
    /// </summary>
    private bool isContinue = false;
    private ToPuzzleFailedWindowPara para;

    private const string PATH_ITEM = "UI/Widget/LeftTargetItem";

    private const string TITLE_MAIN = "手数切れ！";
    private const string TITLE_SUDDEN = "時間切れ！";

    private const string TEXT_ADD_VALUE_TURN = "+{0}";
    private const string TEXT_ADD_VALUE_TIME = "+{0}秒";
    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);

        para = p as ToPuzzleFailedWindowPara;
        int value = DataManager.Instance.MtPData.ContinueAddValue;
        // Category 2 stages get the time suffix and the second sprite, so a bonus of 5 shows
        // "+5秒". Every other category shows "+5" with the first sprite.
        if (DataManager.Instance.MtPData.PuzzleStartData.stage.category == 2)
        {
            addValue.text = string.Format(TEXT_ADD_VALUE_TIME, value);
            IconAddValue.sprite = pictIconMissions[1];
        }
        else
        {
            addValue.text = string.Format(TEXT_ADD_VALUE_TURN, value);
            IconAddValue.sprite = pictIconMissions[0];
        }

        Live2DCharaManager.Instance.PlayAni(
         Live2DCharaManager.Ani_Cat_Sad);

        // The field's initial 50 is replaced here by the stage data price. A negative price hides
        // the continue button below and makes OnClick_Continue act like close.
        continueCoin = DataManager.Instance.MtPData.ContinueCoin;
        coin.text = continueCoin.ToString();


        // The title depends only on the first target: a Score target gives TITLE_SUDDEN, anything
        // else gives TITLE_MAIN.
        if (para.TargetItems[0].TargetData.DeleteTarget != DeleteTarget.Score)
        {
            txtTitle.text = TITLE_MAIN;
        }
        else
        {
            txtTitle.text = TITLE_SUDDEN;
        }

        // Removes the items left from an earlier opening before the targets are added again.
        for (int i = missions.childCount - 1; i >= 0; i--)
        {
            Destroy(missions.GetChild(i).gameObject);
        }

        // With no targets it logs and returns, which also skips the continue-button check and the
        // sound below.
        if (para.TargetItems == null || para.TargetItems.Count <= 0)
        {
            Debug.LogError("No Target Data!");
            return;
        }

        for (int i = 0; i < para.TargetItems.Count; i++)
        {
            SetupMissions(para.TargetItems[i]);
        }

        if (continueCoin < 0)
        {
            continueObj.SetActive(false);
        }

        SoundManager.Instance.PlaySE(SE.SE_012, true);
    }

    public override void OnOpenAniEnd()
    {
        // In stage test mode the window hands over to the StageTest scene and disables itself
        // instead of running the base end handling.
        if (DataManager.Instance.IsInStageTestMode)
        {
            SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.StageTest);
            this.enabled = false;
        }
        else
        {
            base.OnOpenAniEnd();
        }
    }

    private void SetupMissions(MissionTargetItem targetItem)
    {
        GameObject missionItem = ResourcesLoader.Instance.LoadGameObject(
            PATH_ITEM, missions);

        missionItem.transform.localScale = Vector3.one;
        missionItem.GetComponent<LeftTargetItem>().Setup(targetItem);
    }

    public void OnClick_Close()
    {
        // The window closes only once the finish request calls back, so that request comes before
        // OnCloseAniEnd opens the stage window.
        PuzzleEndState.RequstPuzzleFinish(false,
            () => CloseWindow());
    }

    int continueCoin = 50;
    public void OnClick_Continue()
    {
        if (continueCoin < 0)
        {
            OnClick_Close();
            return;
        }

        var userInfo = DataManager.Instance.GetData<UserInfo>();
        // The local coin balance is checked against the stage price before any request, so a short
        // balance opens the purchase prompt without a server call.
        if (userInfo.coin < DataManager.Instance.MtPData.ContinueCoin)
        {
            NoCoinWindow();
            return;
        }


        Connections connect = new Connections();
        // Sends the stage list and the current continue count. The count is raised only after a
        // successful reply, so a failed request leaves it unchanged.
        connect.PuzzleContinue(
            DataManager.Instance.MtPData.GetStageList(),
            DataManager.Instance.PuzzleToMapData.ContinueCount,
            (pc, isError) =>
            {
                if (!isError)
                {
                    DataManager.Instance.MtPData.OnPuzzleContinue(pc);

                    DataManager.Instance.PuzzleToMapData.ContinueCount += 1;

                    DataManager.Instance.SetData<PuzzleContinue>(pc);

                    // This flag has to be set before CloseWindow so that OnCloseAniEnd resumes
                    // play instead of opening the stage window.
                    isContinue = true;

                    SoundManager.Instance.BGMFabeIn();

                    CloseWindow();
                }
                else
                {
                    // Any error reply, not only a coin shortage, ends at the purchase prompt.
                    NoCoinWindow();
                }
            });
    }

    public override void OnCloseAniEnd()
    {
        base.OnCloseAniEnd();

        if (!isContinue)
        {
            // Rebuilds the stage key from the stored start data and marks the stage window's
            // origin as a puzzle failure.
            ToStageWindowPara toStagePara = new ToStageWindowPara(
             new StageList()
             {
                 category = DataManager.Instance.MapToPuzzleData.PuzzleStartData.stage.category,
                 event_id = DataManager.Instance.MapToPuzzleData.PuzzleStartData.stage.event_id,
                 stage_id = DataManager.Instance.MapToPuzzleData.PuzzleStartData.stage.stage_id
             }, ToStageWindowPara.From.PuzzleFailure);

            PuzzleUIManager.Instance.Open<MapStageWindiow>(
            toStagePara);
        }
        else if (para != null)
        {
            para.OnPlayerContinue();
        }
    }

    public override void OnClickBackButton()
    {
        // Back acts like close, so the finish request still runs before the base back handling.
        OnClick_Close();
        base.OnClickBackButton();
    }

    void NoCoinWindow()
    {
        // The prompt's OK button opens the purchase window for credit.
        PuzzleUIManager.Instance.Open<TextWindow>(
          new ToTextWindowPara(
              "コンティニュー", "コインが足りません",
              TextWindowType.ButtonOK,
              () =>
              {
                  BaseUIManager.Instance.OpenPurchaseWindow(ObjKind.KIND_CREDIT);
              }));
    }
}

/// <summary>
/// Carries what the failure window needs from the puzzle: the callback to run after a successful
/// continue, and the mission targets to list.
/// </summary>
public class ToPuzzleFailedWindowPara : WindowParameter
{
    public NoParameterDel OnPlayerContinue;
    public List<MissionTargetItem> TargetItems;

    public ToPuzzleFailedWindowPara(
      NoParameterDel onPlayerContinue,
      List<MissionTargetItem> items)
    {
        this.OnPlayerContinue = onPlayerContinue;
        this.TargetItems = items;
    }
}
