/*
 * Carries the stage to show, where the window was opened from, and the difficulty looked up in the
 * master stage data when the parameter is built.
 */
using UnityEngine;

public class ToStageWindowPara : WindowParameter
{
    /// <summary>
    /// 遷移元
    /// </summary>
    public enum From
    {
        Map,
        PuzzleWin,
        PuzzleFailure,
        ScoreAttPuzzleRetry
    }

    public StageList StageData { get; private set; }
    public KindPuzzleDifficulty Difficulty { get; private set; }
    public From OpenFrom { get; private set; }
    public PuzzleCategory PCategory {
        get
        {
            // Cast from the stage's integer category each time it is read, so it follows any
            // change to StageData.category.
            return (PuzzleCategory)StageData.category;
        }
    }

    public ToStageWindowPara(StageList data, From from = From.Map)
    {
        StageData = data; 
        OpenFrom = from;

        SetDataFromMaster();
    }
    /// <summary>
    /// Builds a new StageList from its parts, casting StageType straight to the category integer.
    /// </summary>
    public ToStageWindowPara(StageType type, int eventID, int stageID, From from = From.Map)
    {
        StageData = new StageList();
        StageData.category = (int)type;
        StageData.event_id = eventID;
        StageData.stage_id = stageID;
        OpenFrom = from;

        SetDataFromMaster();
    }

    void SetDataFromMaster()
    {
        // Matches on stage_id alone, so the category and event id have no effect on the difficulty
        // chosen.
        MasterStage data = DataManager.Instance.GetDataFromList<MasterStage>((MasterStage m) =>
        {
            return m.stage_id == StageData.stage_id;
        });

        Difficulty = (KindPuzzleDifficulty)data.difficulty;
    }
}
