using System.Collections;
using UnityEngine;

/// <summary>
/// Drives the puzzle scene. Sits on the camera that renders the board. Start registers the
/// resources, chooses the stage, opens the HUD, builds the board and begins the start sequence;
/// Update steps the board; OnDestroy cleans up and hands the result over to the map.
/// </summary>
public class PuzzleManager : MonoBehaviour
{
    /// <summary>
    /// Stage played when the scene is started without a stage chosen on the map.
    /// </summary>
    public int TestStageID = 1;

    private PuzzlePanel puzzlePanel;

    private bool isInit = false;

    /// <summary>
    /// Puzzle tutorials are still to be shown.
    /// </summary>
    public static bool IsCheckTutorial()
    {
        return !DataManager.Instance.IsAllPuzzleTutorialDown;
    }

    /// <summary>
    /// Step order matters: UI first, then the managers the board build uses (tester, effects,
    /// resources, run state), then the HUD, which the board build reports statues to, then the
    /// board, then the HUD data, which reads the board.
    /// </summary>
    IEnumerator Start()
    {
        SceneSwitch.Instance.Init();
        // Both return at once when already done at boot; they matter when the scene is played first.
        SingletonDontDestroyMonoBehaviour<InspectorField>.Instance.Init();
        DataManager.Instance.Init();

        FindObjectOfType<PuzzleUIManager>().Init();
        PuzzleUIManager.Instance.Black();
        PuzzleUIManager.Instance.ShowLoadingIcon(true);
        yield return PuzzleUIManager.Instance.PrepareWindowCache();

        MapToPuzzleData mtp = DataManager.Instance.MapToPuzzleData;
        if (mtp.PuzzleStartData == null)
        {
            mtp.SetTestStageID(TestStageID);
        }

        FindObjectOfType<PuzzleTester>().Init();
        FindObjectOfType<EffectManager>().Init();

        FindObjectOfType<Live2DCharaManager>().Init();
        Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_Idle, mtp.GetCatID().ToString());

        yield return ResourcesLoader.Instance.InitInPuzzle();

        PuzzleDataManager.Init();
        PuzzleToMapData ptm = DataManager.Instance.PuzzleToMapData;
        ptm.IsWin = false;
        ptm.FinishData = null;
        ptm.ContinueCount = 0;

        PuzzleStageData stage = GetStageData(mtp);
        PuzzleDataManager.Instance.NowStageData = stage;

        PuzzleUIManager.Instance.OpenMainWindow();

        puzzlePanel = FindObjectOfType<PuzzlePanel>();
        puzzlePanel.Init(GetComponent<Camera>(), stage);

        PuzzleUIManager.Instance.Main.SetData(stage, puzzlePanel);

        isInit = true;
        PuzzleUIManager.Instance.ShowLoadingIcon(false);
        // The start banner closes itself soon after it opens, so it opens once the screen shows.
        PuzzleUIManager.Instance.FadeOut(() =>
        {
            puzzlePanel.GetNowState<PuzzleStartState>().PuzzleStart();
        });
    }

    /// <summary>
    /// The stage loaded in the stage test scene, else the stage of the puzzle_start reply; cat
    /// stages use the time puzzle layout picked by the time attack entry, as the stage window does.
    /// </summary>
    private PuzzleStageData GetStageData(MapToPuzzleData mtp)
    {
        if (DataManager.Instance.IsInStageTestMode && StageTestScene.SelectStage != null)
        {
            return StageTestScene.SelectStage;
        }

        if (mtp.PCategory == PuzzleCategory.CatPuzzle)
        {
            int param = DataManager.Instance.GetDataFromList<StageList>((StageList sl) =>
            {
                return sl.category == (int)PuzzleCategory.TimeAttack;
            }).tareget_score;
            return NewPuzzleStageDatas.Instance.GetTimePuzzleData(param);
        }

        return NewPuzzleStageDatas.Instance.GetStageData(mtp.PCategory,
            mtp.PuzzleStartData.stage.event_id, mtp.SelectedStageID);
    }

    void Update()
    {
        if (isInit)
        {
            puzzlePanel.PanelUpdate();
        }
    }

    private void OnDestroy()
    {
        if (isInit)
        {
            puzzlePanel.Destroy();

            PuzzleToMapData ptm = DataManager.Instance.PuzzleToMapData;
            ptm.IsBackFromPuzzle = true;
            ptm.LastStageID = DataManager.Instance.MapToPuzzleData.SelectedStageID;
            ptm.OpenStoryID = ptm.FinishData != null ? ptm.FinishData.open_story_id : 0;
        }

        if (PuzzleTester.Instance != null)
        {
            PuzzleTester.Instance.ClearAll();
        }

        if (EffectManager.Instance != null)
        {
            EffectManager.Instance.ClearAll();
        }

        // Restart loads this scene again, and InitInPuzzle registers on a fresh loader only.
        ResourcesLoader.Instance.ClearAll();

        // Listeners added by the board, the HUD and the limit are never removed one by one.
        EventManager.Instance.ClearAll();

        if (AssetLoader.Instance != null)
        {
            AssetLoader.Instance.ClearResources(AssetLoader.Type.PuzzleResources);
        }
    }
}
