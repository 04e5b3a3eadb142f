using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Reads stage files: TextAssets "Stages/stage_{stageId}" in Resources, one JSON object
/// (StageFile) per stage:
/// <code>
/// { "FileName": "stage_1", "Count": 20,
///   "Board": "-,-,-/-,Grid_KeyHole+Wall_Up,Chart_HP1/-,Color_Red,NoPiece",
///   "Rule": ["Score=1100,2800,3500", "Target=Chart:1", "Target=Normal_Color01:10"] }
/// </code>
/// Count is the move limit (seconds with the rule "Time"). Board lists the rows from the top,
/// separated by '/' or a line break, and the cells of a row from the left, separated by ','
/// (every row as long as the first). A cell holds PieceDataType names joined by '+', and
/// "Wall_Up", "Wall_Down", "Wall_Left", "Wall_Right" for a wall on that side; "-" or nothing
/// lists nothing (a normal cell with a random piece). Rule lines: "Time", "Score=a,b,c" (1 to 3
/// star scores) and "Target=DeleteTarget:count" (one per mission, in order). FileName is only
/// the layout's name.
/// </summary>
public static class StageFileLoader
{
    private const string StagePath = "Stages/stage_";
    private const string WallPrefix = "Wall_";

    /// <summary>
    /// The stage with this id, or null when it has no file.
    /// </summary>
    public static PuzzleStageData LoadFromFile(int stageId)
    {
        return Load(StagePath + stageId, stageId);
    }

    /// <summary>
    /// The stage file at a Resources path, or null when there is none.
    /// </summary>
    public static PuzzleStageData Load(string path, int stageId)
    {
        TextAsset text = Resources.Load<TextAsset>(path);
        if (text == null)
        {
            return null;
        }

        StageFile file = DataTableUtil.ParseFromObject<StageFile>(Json.Deserialize(text.text));
        return ToStageData(file, stageId);
    }

    private static PuzzleStageData ToStageData(StageFile file, int stageId)
    {
        List<string[]> rows = new List<string[]>();
        foreach (string row in file.Board.Split('/', '\n'))
        {
            if (row.Trim().Length > 0)
            {
                rows.Add(row.Split(','));
            }
        }

        int rowCount = rows.Count;
        int colCount = rowCount > 0 ? rows[0].Length : 0;

        Dictionary<Vector2, List<PieceDataType>> deployDatas =
            new Dictionary<Vector2, List<PieceDataType>>(new DictionaryIntComparers());
        Dictionary<Vector2, List<Wall.Dir>> wallDatas =
            new Dictionary<Vector2, List<Wall.Dir>>(new DictionaryIntComparers());

        for (int r = 0; r < rowCount; r++)
        {
            if (rows[r].Length != colCount)
            {
                Debug.LogError("stage " + stageId + " : row " + r + " has " + rows[r].Length + " cells, not " + colCount);
                return null;
            }

            // The first row written is the top row.
            int y = rowCount - 1 - r;
            for (int x = 0; x < colCount; x++)
            {
                Vector2 index = new Vector2(x, y);
                foreach (string part in rows[r][x].Split('+'))
                {
                    string code = part.Trim();
                    if (code.Length == 0 || code == "-")
                    {
                        continue;
                    }

                    if (code.StartsWith(WallPrefix))
                    {
                        Add(wallDatas, index, (Wall.Dir)Enum.Parse(typeof(Wall.Dir), code.Substring(WallPrefix.Length)));
                    }
                    else
                    {
                        Add(deployDatas, index, (PieceDataType)Enum.Parse(typeof(PieceDataType), code));
                    }
                }
            }
        }

        bool isTimePuzzle = false;
        int[] scores = null;
        List<TargetData> targets = new List<TargetData>();
        if (file.Rule != null)
        {
            foreach (string rule in file.Rule)
            {
                string[] keyValue = rule.Split('=');
                string key = keyValue[0].Trim();
                if (key == "Time")
                {
                    isTimePuzzle = true;
                }
                else if (key == "Score")
                {
                    scores = Array.ConvertAll(keyValue[1].Split(','), int.Parse);
                }
                else if (key == "Target")
                {
                    string[] target = keyValue[1].Split(':');
                    targets.Add(new TargetData((DeleteTarget)Enum.Parse(typeof(DeleteTarget), target[0].Trim()),
                        int.Parse(target[1])));
                }
                else
                {
                    Debug.LogError("stage " + stageId + " : unknown rule '" + rule + "'");
                }
            }
        }

        ClearMission mission = new ClearMission(file.Count, isTimePuzzle, targets.ToArray());
        if (scores != null)
        {
            mission.Scores = scores;
        }

        return new PuzzleStageData(stageId, colCount, rowCount, mission, deployDatas, wallDatas);
    }

    private static void Add<T>(Dictionary<Vector2, List<T>> dictionary, Vector2 index, T value)
    {
        List<T> list;
        if (!dictionary.TryGetValue(index, out list))
        {
            list = new List<T>();
            dictionary.Add(index, list);
        }
        list.Add(value);
    }
}
