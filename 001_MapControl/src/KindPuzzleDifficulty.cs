/// <summary>
/// Stage difficulty, as MasterStage.difficulty.
/// </summary>
public enum KindPuzzleDifficulty
{
	easy = 0,
	difficult = 1,
}
