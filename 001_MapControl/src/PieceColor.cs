/// <summary>
/// Colour of a piece. None asks for a random colour; Color01..Color06 are 1..6, the values
/// PuzzleDataManager.GetRandomPieceColor and enemy skill parameters are cast from.
/// </summary>
public enum PieceColor
{
    None = 0,
    Color01 = 1,
    Color02 = 2,
    Color03 = 3,
    Color04 = 4,
    Color05 = 5,
    Color06 = 6,
}
