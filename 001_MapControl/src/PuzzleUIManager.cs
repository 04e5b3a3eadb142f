using UnityEngine;

/// <summary>
/// UI manager of the Puzzle scene; keeps the HUD window and the back fade used by skills.
/// </summary>
public class PuzzleUIManager : BaseUIManager
{
    public static PuzzleUIManager Instance { get; private set; }

    [SerializeField]
    private GameObject backFade;

    /// <summary>
    /// Full-screen fade drawn between the board and the pieces raised to the top layer.
    /// </summary>
    public GameObject BackFade
    {
        get { return backFade; }
    }

    /// <summary>
    /// The HUD opened by OpenMainWindow; kept after it closes.
    /// </summary>
    public PuzzleMainWindow Main { get; private set; }

    public PuzzleMainWindow OpenMainWindow()
    {
        Main = Open<PuzzleMainWindow>(new WindowParameter());
        return Main;
    }

    public override void Init()
    {
        Instance = this;
        base.Init();
    }
}
