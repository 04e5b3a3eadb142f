/*
 * Ends a puzzle run and shows the outcome. Enter announces the end with the win flag, pauses the
 * game, fades out the music, and finishes either from local test data or by reporting to the
 * server. A win plays the clear logo; when it ends, and online after the server reply, the panel
 * is hidden and the result window opens. A loss opens the failed window, whose continue action
 * plays an effect and then calls the panel's PlayerContinue. GetNextState always returns this
 * state.
 */
using UnityEngine;

/// <summary>
/// Event arguments sent on entering this state, carrying whether the stage was won.
/// </summary>
public class OnEnterPuzzleEndState : System.EventArgs
{
    public OnEnterPuzzleEndState(bool IsWin)
    {
        this.IsWin = IsWin;
    }

    public bool IsWin { get; private set; }

}

public class PuzzleEndState : PuzzlePanelBaseState
{
    public PuzzleEndState(PuzzlePanel puzzlePanel) : base(PuzzlePanel.State.PuzzleEnd, puzzlePanel)
    {

    }

    public override void Enter(PuzzleStateParameter para)
    {
        // The cast result is read without a null check, so Enter needs a ToPuzzleEndParameter.
        ToPuzzleEndParameter tpePara = para as ToPuzzleEndParameter;
        EventManager.Instance.Sent(new OnEnterPuzzleEndState(tpePara.IsWin));
        EventManager.Instance.Sent(new OnGamePauseEventArgs(true));


        if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsUseLocalData)
            this.LocalPuzzleFinish(tpePara);
        else
            this.PuzzleFinish(tpePara);

        SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.BGMFabeOut();
    }

    public override PuzzlePanel.State GetNextState(out PuzzleStateParameter para)
    {
        para = null;
        return State;
    }

    #region 失敗處理
    private void PlayFailureEffect(NoParameterDel onEnd)
    {
        // onEnd is called from the effect's end callback.
        var effect_Go = EffectManager.Instance.PlayAndGet(EffectManager.Name.FailedLogo, Vector3.zero,
            (_eb) => {
                onEnd();
            });
        effect_Go.GetComponent<Animator>().Play("Failed");
        
    }
    #endregion

    #region 通關處理

    private void PlayWinEffect(NoParameterDel onEnd)
    {
        var effect_go = EffectManager.Instance.PlayAndGet(EffectManager.Name.ClearLogo, Vector3.zero,
            (_eb) => {

                onEnd();
            });
        // The clear sound starts along with the ClearLogo animation, while onEnd waits for the
        // effect's end callback.
        SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlaySE(SE.SE_011);
        effect_go.GetComponent<Animator>().Play("ClearLogo");
        

    }

    private void OnPlayerContinue()
    {
        //播放爆開篇
        var eff = EffectManager.Instance.PlayAndGet<ContinueEffect>(EffectManager.Name.ContinueEffect, Vector3.zero);
        // The panel's PlayerContinue and the cat animation run only after the continue effect
        // reports it has finished.
        eff.Play((_eb) => {
            puzzlePanel.PlayerContinue();

            Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_LastMinute);

        });
        
        
    }
    #endregion

    void LocalPuzzleFinish(ToPuzzleEndParameter tpePara)
    {
        // Local mode fills the result bound for the map without a server. It uses test finish data
        // and sets the next stage id to the selected stage plus one, so stage 7 leads to 8.
        SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PuzzleToMapData.IsWin = tpePara.IsWin;
        SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PuzzleToMapData.FinishData = LocalDataLoader.GetTestPuzzleFinish();
        SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PuzzleToMapData.FinishData.next_stage.stage_id = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.SelectedStageID + 1;

        if (tpePara.IsWin)
        {
            this.PlayWinEffect(() => {
                ToResultWindowPara resultPara = new ToResultWindowPara()
                {
                    StageData = puzzlePanel.StageData,
                    Score = PuzzleDataManager.Instance.PuzzleScore_Int
                };
                // The finish data stored above feeds the result window, along with the stage data
                // and the current score.
                resultPara.Set(SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PuzzleToMapData.FinishData);

                puzzlePanel.gameObject.SetActive(false);
                PuzzleUIManager.Instance.Main.CloseWindow();
                PuzzleUIManager.Instance.Open<ResultBGWindow>(resultPara);
            });

        }
        else
        {
            // A loss opens the failed window with the mission targets and a continue callback.
            PuzzleUIManager.Instance.Open<PuzzleFailedWindow>(new ToPuzzleFailedWindowPara(
                  () => this.OnPlayerContinue()
                , PuzzleUIManager.Instance.Main.MissionView.MissionTargetItemList));
        }
    }

    void PuzzleFinish(ToPuzzleEndParameter tpePara)
    {
        

        if (tpePara.IsWin )
        {
            this.PlayWinEffect(() => {
                // Online, the result window waits for both the logo to end and the server report
                // to return, because the finish data it shows is written by that reply.
                RequstPuzzleFinish(true, () => {
                    ToResultWindowPara resultPara = new ToResultWindowPara()
                    {
                        StageData = puzzlePanel.StageData,
                        Score = PuzzleDataManager.Instance.PuzzleScore_Int
                    };
                    resultPara.Set(SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PuzzleToMapData.FinishData);

                    puzzlePanel.gameObject.SetActive(false);
                    PuzzleUIManager.Instance.Main.CloseWindow();
                    PuzzleUIManager.Instance.Open<ResultBGWindow>(resultPara);
                });
                
            });
        }
        else
        {
            PuzzleUIManager.Instance.Open<PuzzleFailedWindow>(new ToPuzzleFailedWindowPara(
                  () => this.OnPlayerContinue()
                , PuzzleUIManager.Instance.Main.MissionView.MissionTargetItemList));
        }
    }

    /// <summary>
    /// 向伺服器回報關卡結果, 完成後執行callback
    /// </summary>
    /// <param name="isWin"></param>
    /// <param name="callback"></param>
    public static void RequstPuzzleFinish(bool isWin, NoParameterDel callback)
    {
        // Stage category, event and id come from the start data the map passed in when the puzzle
        // began.
        PuzzleStart.Stage ss = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.PuzzleStartData.stage;
        // A negative moves-left count is raised to 0 before sending, so -3 is reported as 0.
        if (PuzzleDataManager.Instance.MoveCountWhenWin < 0) PuzzleDataManager.Instance.MoveCountWhenWin = 0;
        Connections c = new Connections();

        c.PuzzleFinish(ss.category,
            ss.event_id,
            ss.stage_id,
            isWin ? 1 : 0,
            PuzzleDataManager.Instance.PuzzleScore_Int,
            PuzzleDataManager.Instance.MoveCountWhenWin,
            0,
            PuzzleDataManager.Instance.Statistics_Item,
            PuzzleDataManager.Instance.Statistics_PieceColor,
            PuzzleDataManager.Instance.Statistics_PieceType,
            () => {
                // The reply is read back from DataManager as PuzzleFinish and stored with the win
                // flag before callback runs.
                PuzzleFinish pf = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<PuzzleFinish>();

                SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PuzzleToMapData.IsWin = isWin;
                SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PuzzleToMapData.FinishData = pf;
                callback.Invoke();
            });
    }
}
