/// <summary>
/// Stage category, cast from the server's stage.category. ScoreAttack and TimeAttack are the
/// names the stage window uses for the same two values.
/// </summary>
public enum PuzzleCategory
{
    MainPuzzle = 1,
    /// <summary>Timed stage (limit in seconds).</summary>
    CatPuzzle = 2,
    ScoreAttack = MainPuzzle,
    TimeAttack = CatPuzzle,
}
