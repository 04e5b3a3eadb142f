/// <summary>
/// Tutorial ids as the server counts them. Opening to End - 1 are the first tutorials, played in
/// order; they must stay at 5 or below (DataManager.IsTutorial). StartStory is the text shown for
/// StartTask and SuddenStory the one for SuddenShown, so each pair shares its id.
/// </summary>
public enum KindTutorial
{
	None = 0,
	Opening = 1,
	MainPuzzle = 2,
	StoryFinish = 3,
	StartTask = 4,
	StartStory = StartTask,
	End = 5,
	LevelUp = 6,
	CatGoods = 7,
	OpenSuddenStage = 8,
	BottleMail = 9,
	UseColorBomb = 10,
	UseLineBomb = 11,
	UseSkillGaugeMax = 12,
	SuddenShown = 13,
	SuddenStory = SuddenShown,
}

/// <summary>
/// IsFirstTutorial() answers None once the first tutorials are over.
/// </summary>
public static class TutorialFirstStep
{
	public const KindTutorial END = KindTutorial.None;
}
