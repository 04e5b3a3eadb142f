using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Run state of the stage being played: score, deletion and item statistics sent with
/// puzzle_finish. PuzzleManager makes a fresh one for every stage.
/// </summary>
public class PuzzleDataManager
{
    /// <summary>
    /// Colours in play: random pieces and random colour targets use Color01..Color05; Color06 is
    /// kept for flowers and stage-placed pieces.
    /// </summary>
    public static int MaxColorCount = 5;

    /// <summary>
    /// Main stage whose tutorial unlocks the shovel; the shovel stays locked up to it.
    /// </summary>
    public static int ScoopTutorialStageID = 10;

    /// <summary>
    /// TutorialTextMaster id of the skill tutorial; opening it fills the skill gauge.
    /// </summary>
    public static int SkillTutorialMasterID = 103;

    // Failed shuffles in a row that lose the stage.
    private const int MaxShuffleLoopCount = 3;

    private const int NormalPieceScore = 20;
    private const int BombPieceScore = 50;
    private const int GimmickPieceScore = 30;

    public static PuzzleDataManager Instance { get; private set; }

    public static void Init()
    {
        Instance = new PuzzleDataManager();
    }

    private PuzzleDataManager()
    {
        PieceAniNames = new Dictionary<PieceAniControl.Ani, string>(new DictionaryEnumComparers());
        foreach (PieceAniControl.Ani ani in Enum.GetValues(typeof(PieceAniControl.Ani)))
        {
            PieceAniNames[ani] = ani.ToString();
        }

        Statistics_Item = new List<int>();
        Statistics_PieceColor = NewCounts(typeof(PieceColor));
        Statistics_PieceType = NewCounts(typeof(PieceType));
    }

    // One counter per enum value, indexed by the value.
    private static List<int> NewCounts(Type enumType)
    {
        int max = 0;
        foreach (int value in Enum.GetValues(enumType))
        {
            max = Math.Max(max, value);
        }
        return new List<int>(new int[max + 1]);
    }

    public PuzzleStageData NowStageData { get; set; }

    /// <summary>
    /// Clip name of each piece animation.
    /// </summary>
    public Dictionary<PieceAniControl.Ani, string> PieceAniNames { get; private set; }

    /// <summary>
    /// Includes the cat score bonus (ResultWindow takes the bonus part back out of it).
    /// </summary>
    public int PuzzleScore_Int { get; private set; }

    public int MoveCountWhenWin { get; set; }

    public int DeletePieceCountInOneState { get; set; }

    /// <summary>
    /// Item ids used, one entry per use.
    /// </summary>
    public List<int> Statistics_Item { get; private set; }

    /// <summary>
    /// Deleted pieces counted per PieceColor value.
    /// </summary>
    public List<int> Statistics_PieceColor { get; private set; }

    /// <summary>
    /// Deleted pieces counted per PieceType value.
    /// </summary>
    public List<int> Statistics_PieceType { get; private set; }

    public int GetRandomPieceColor()
    {
        return UnityEngine.Random.Range(1, MaxColorCount + 1);
    }

    public void OnPieceDetele(Vector2 index, DamgeSource ds)
    {
        DeletePieceCountInOneState++;
    }

    public void AddPieceDeleteRecord(PieceData data)
    {
        Statistics_PieceColor[(int)data.Color]++;
        Statistics_PieceType[(int)data.PieceType]++;
    }

    public int GetPieceScore(PieceData data)
    {
        int score;
        switch (data.PieceType)
        {
            case PieceType.Normal:
                score = NormalPieceScore;
                break;
            case PieceType.Bomb_Stripe:
            case PieceType.Bomb_Stripe_Row:
            case PieceType.Bomb_Stripe_Culumn:
            case PieceType.Bomb_Border:
            case PieceType.Bomb_Wrapping:
            case PieceType.Bomb_Color:
            case PieceType.Bomb_Cross:
            case PieceType.Bomb_SmallCross:
                score = BombPieceScore;
                break;
            default:
                score = GimmickPieceScore;
                break;
        }

        return (int)(score * (1 + DataManager.Instance.MapToPuzzleData.CatScoreBouns));
    }

    public void AddPuzzleScore(int score)
    {
        PuzzleScore_Int += score;
    }

    public bool IsFailedByLoopShuffle(int shuffleLoopCount)
    {
        return shuffleLoopCount >= MaxShuffleLoopCount;
    }

    public void AddItemUseRecord(Item item)
    {
        Statistics_Item.Add((int)item);
    }
}
