namespace mtPuzzle
{
    /// <summary>
    /// PuzzleTester and WaitingInputState import this namespace; the puzzle names they use are global,
    /// so nothing else lives here.
    /// </summary>
    public static class PuzzleInfo
    {
    }
}
