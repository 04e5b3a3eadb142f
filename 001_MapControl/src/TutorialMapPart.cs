/// <summary>
/// Tutorials the map start-up checks. MapManager tests these ids and then opens or completes the
/// KindTutorial of the same step, so each one takes the number of its KindTutorial.
/// </summary>
public enum TutorialMapPart
{
    StageClear = (int)KindTutorial.Opening,
    MainPuzzle = (int)KindTutorial.MainPuzzle,
    LevelUpTutorial = (int)KindTutorial.LevelUp,
    OpenSuddenStage = (int)KindTutorial.OpenSuddenStage,
}
