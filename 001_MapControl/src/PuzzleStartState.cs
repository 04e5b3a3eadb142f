/*
 * Sets up the board and runs the opening sequence before play. The constructor creates the
 * starting pieces, and Enter does nothing, so PuzzleStart must be called to open the start window.
 * When that window's close animation ends, a coroutine applies the items chosen on the map and
 * then the ready-go logo plays. The logo's end callback sets isOver and lifts the pause, after
 * which GetNextState moves to WaitingInput.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnReadyGoOverEventArgs : System.EventArgs
{
    public OnReadyGoOverEventArgs()
    {

    }
}

public class PuzzleStartState : PuzzlePanelBaseState
{
    /// <summary>
    /// Set only by the ready-go effect's end callback.
    /// </summary>
    private bool isOver = false;

    public PuzzleStartState(PuzzlePanel puzzlePanel) : base(PuzzlePanel.State.PuzzleStart, puzzlePanel)
    {
        puzzlePanel.Pool.CreateInitPieces(puzzlePanel.StageData);
    }

    public void PuzzleStart()
    {
        PuzzleUIManager.Instance.Open<PuzzleStartWindow>(new WindowParameter() {
            OnCloseAniEnd = OnStartWindowClose
        });//To PlayReadyGoAndSupportSkill
    }

    public override void Enter(PuzzleStateParameter para)
    {
        
    }

    public override PuzzlePanel.State GetNextState(out PuzzleStateParameter para)
    {
        para = null;
        if (isOver) return PuzzlePanel.State.WaitingInput;
        return State;
    }

    private void OnStartWindowClose()
    {
        PlayReadyGoAndSupportSkill();
    }

    #region Ready Go
    /// <summary>
    /// 此區處理準備動畫, 與道具使用前的顯示
    /// </summary>
    private void PlayReadyGoAndSupportSkill()
    {
        puzzlePanel.StartCoroutine(this.ItemEffectProgress(
            ()=> {
                EventManager.Instance.Sent(new OnReadyGoOverEventArgs());
               
                //準備動畫播放邏輯
                var effect_go = EffectManager.Instance.PlayAndGet(EffectManager.Name.ReadyGoLogo, UnityEngine.Vector3.zero,
                   (_eb) =>
                   {
                       isOver = true;
                       EventManager.Instance.Sent(new OnGamePauseEventArgs(false));
                   });
                effect_go.GetComponent<Animator>().Play("ReadyGoLogo");

            }));
    }

    private IEnumerator ItemEffectProgress( NoParameterDel noOver)
    {
        
        List<Item> selectItems = new List<Item>();
        PuzzleItemEffectWindow sswindow = null;

        // Every item chosen on the map is recorded as used before any is applied; a test item
        // added below is not recorded.
        selectItems = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.SelectItems;
        foreach (var item in selectItems)
        {
            PuzzleDataManager.Instance.AddItemUseRecord(item);
        }

        //是否有自訂要使用的
        if (selectItems.Count <= 0 && PuzzleTester.Instance.IsUseTestItem)
            selectItems.Add(PuzzleTester.Instance.TestItemID);

        // With no items the window is skipped, and only the short 0.01 s wait runs before the
        // callback.
        if (selectItems.Count > 0)
        {
            sswindow = PuzzleUIManager.Instance.Open<PuzzleItemEffectWindow>(new ToItemEffectWindow()
            {
                SelectedItem = selectItems
            });

            // Waits until the window has used the items on the pool, then closes it and pauses 0.6
            // s.
            yield return sswindow.UseItem(puzzlePanel.Pool);
            sswindow.CloseWindow();
            yield return new WaitForSeconds(0.6f);

        }
        yield return new WaitForSeconds(0.01f);
        noOver.Invoke();

    }

    #endregion
}
