using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the stage window and the puzzle their stage. Stages come from the stage files
/// (StageFileLoader, keyed by stage id alone, as MasterStage is) while
/// DataManager.LoadStageDataFromFile is set; a stage without one gets a generated board of random
/// pieces with the default clear mission, so a stage the server lists always has data.
/// </summary>
public class NewPuzzleStageDatas
{
    /// <summary>
    /// Layout of the timed (cat) stage; its Count is the time limit.
    /// </summary>
    private const string TimePuzzlePath = "Stages/stage_time";
    /// <summary>
    /// Generated board: 9 columns and one more row, which becomes the born points.
    /// </summary>
    private const int DefaultColCount = 9;
    private const int DefaultRowCount = 10;

    private static NewPuzzleStageDatas instance;

    public static NewPuzzleStageDatas Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NewPuzzleStageDatas();
            }
            return instance;
        }
    }

    public PuzzleStageData GetStageData(PuzzleCategory category, int eventId, int stageId)
    {
        PuzzleStageData data = null;
        if (DataManager.Instance.LoadStageDataFromFile)
        {
            data = StageFileLoader.LoadFromFile(stageId);
        }
        return data != null ? data : CreateDefaultStage(stageId);
    }

    /// <summary>
    /// The timed stage: the time layout with one mission, reaching targetScore
    /// (StageList.tareget_score). Its StageID is 0.
    /// </summary>
    public PuzzleStageData GetTimePuzzleData(int targetScore)
    {
        PuzzleStageData data = null;
        if (DataManager.Instance.LoadStageDataFromFile)
        {
            data = StageFileLoader.Load(TimePuzzlePath, 0);
        }
        if (data == null)
        {
            data = CreateDefaultStage(0);
        }

        int[] scores = data.ClearMission.Scores;
        data.ClearMission = new ClearMission(data.ClearMission.MoveCount, true,
            new TargetData(DeleteTarget.Score, targetScore));
        data.ClearMission.Scores = scores;
        return data;
    }

    private static PuzzleStageData CreateDefaultStage(int stageId)
    {
        return new PuzzleStageData(stageId, DefaultColCount, DefaultRowCount, new ClearMission(36, 16),
            new Dictionary<Vector2, List<PieceDataType>>(new DictionaryIntComparers()),
            new Dictionary<Vector2, List<Wall.Dir>>(new DictionaryIntComparers()));
    }
}
