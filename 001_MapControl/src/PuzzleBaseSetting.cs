using UnityEngine;

/// <summary>
/// Puzzle tuning values (seconds, world units per second; a cell is 0.56) and the resource paths of
/// piece and item sprites, which ResourcesLoader serves from the piece atlas.
/// </summary>
public class PuzzleBaseSetting
{
    public static readonly PuzzleBaseSetting Values = new PuzzleBaseSetting();

    private const string PiecesPath = "Images/Pieces/";

    public float Piece_Fall_Speed = 4f;
    public float Piece_Fall_Acceleration = 20f;
    public float Piece_Fall_Max_Speed = 12f;

    public float Piece_Delete_Delay_Time = 0.2f;
    public float StripeBorderBombDelete_Delay_Time = 0.05f;
    public float Exchange_Piece_Time = 0.2f;

    // The hint shows only when it comes after the shuffle check.
    public float Shuffle_Check_Delay_Time = 0.1f;
    public float Show_Hit_Delay_Time = 5f;

    public float LastBouns_ChangePiece_Time = 0.2f;

    public float Skill_DelayTime_BeforePieceDelete = 0.5f;
    public float Skill_DelayTime_AfterPieceDelete = 0.5f;
    public float SupportSkill_DelayTime_BeforePieceDelete = 0.5f;

    public bool Debug_IsChangePieceName = false;

    /// <summary>
    /// Sorting layer and order that draw above the skill back fade.
    /// </summary>
    public LayerData TopLayer = new LayerData("Default", 100);

    public static string KomaSpritePath(PieceColor pc)
    {
        return KomaSpritePath(((int)pc).ToString("00"));
    }

    public static string KomaSpritePath(string name)
    {
        return PiecesPath + "Puzzle_Koma_" + name;
    }

    public static string CrossBombSpritePath(PieceColor pc)
    {
        return PiecesPath + "Puzzle_CrossBomb_" + ((int)pc).ToString("00");
    }

    public static string WrappingBombSpritePath(PieceColor pc)
    {
        return PiecesPath + "Puzzle_WrappingBomb_" + ((int)pc).ToString("00");
    }

    public static string ItemSpritePath(Item item)
    {
        return PiecesPath + "Puzzle_Item" + ((int)item).ToString("00");
    }
}
