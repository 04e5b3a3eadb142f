/// <summary>
/// What a piece is: its type, colour and hit points. A piece keeps the object it was made from
/// and changes it (colour), so every piece needs its own instance.
/// </summary>
public class PieceData
{
    public PieceType PieceType { get; set; }
    public PieceColor Color { get; set; }
    /// <summary>
    /// Hits the piece takes before it is deleted; above 1 a hit only damages it (Grid.DamgePiece).
    /// </summary>
    public int Hp { get; set; }

    public PieceData(PieceType type, PieceColor color = PieceColor.None, int hp = 1)
    {
        PieceType = type;
        Color = color;
        Hp = hp;
    }
}

/// <summary>
/// A piece that LateAppearCounter holds back until AppearPieceCount pieces are deleted (0 = placed
/// at the start); with IsLoop it comes again after every AppearPieceCount deletions.
/// </summary>
public class AppearPieceData : PieceData
{
    public int AppearPieceCount { get; private set; }
    public bool IsLoop { get; set; }

    public AppearPieceData(PieceType type, int appearPieceCount)
        : base(type)
    {
        AppearPieceCount = appearPieceCount;
    }
}

public class KeyPieceData : AppearPieceData
{
    public KeyPieceData(int appearPieceCount)
        : base(PieceType.Key, appearPieceCount)
    {
    }
}

public class HPRecoveryPieceData : AppearPieceData
{
    public HPRecoveryPieceData(int appearPieceCount)
        : base(PieceType.HPRecoveryPiece, appearPieceCount)
    {
    }
}

/// <summary>
/// Apple (extra moves) or blue apple (skill gauge); AddMoveCount is the amount it gives.
/// </summary>
public class ApplePieceData : PieceData
{
    public int AddMoveCount { get; private set; }

    public ApplePieceData(int addMoveCount, int hp)
        : this(addMoveCount, PieceType.Apple, hp)
    {
    }

    public ApplePieceData(int addMoveCount, PieceType type, int hp)
        : base(type, PieceColor.None, hp)
    {
        AddMoveCount = addMoveCount;
    }
}

/// <summary>
/// Chart overlay; level 1 is on the board at the start, higher levels wait until the level below
/// is cleared (PiecePool.waitChartPiece).
/// </summary>
public class ChartPieceData : PieceData
{
    public int ChartLevel { get; private set; }

    public ChartPieceData(int chartLevel, int hp)
        : base(PieceType.Chart, PieceColor.None, hp)
    {
        ChartLevel = chartLevel;
    }
}

public class RockPieceData : PieceData
{
    public bool IsHadTreasureBox { get; private set; }

    /// <summary>
    /// A rock holding a treasure box takes one hit more than hp: the box breaks out of the rock
    /// with its last hit (RockPiece plays the strongbox effects at Hp 4..2).
    /// </summary>
    public RockPieceData(bool isHadTreasureBox, int hp)
        : base(PieceType.Rock, PieceColor.None, isHadTreasureBox ? hp + 1 : hp)
    {
        IsHadTreasureBox = isHadTreasureBox;
    }
}

/// <summary>
/// Ground overlay; statues lie under it.
/// </summary>
public class GroundPieceData : PieceData
{
    public GroundPieceData(int hp)
        : base(PieceType.Ground, PieceColor.None, hp)
    {
    }
}

/// <summary>
/// Flower bed: Hp is the hits it takes before it blooms (and its value after a bloom),
/// FlowerCount the pieces it turns into flowers.
/// </summary>
public class ParterrePieceData : PieceData
{
    public int FlowerCount { get; private set; }

    public ParterrePieceData(int hp, int flowerCount)
        : base(PieceType.Parterre, PieceColor.None, hp)
    {
        FlowerCount = flowerCount;
    }
}
