/*
 * Base for the puzzle panel's states. Each state keeps its own State id and panel, exposes the
 * panel's pool, and returns its own id from GetNextState to mean stay. Subclasses pass data on
 * through PuzzleStateParameter subclasses.
 */
using UnityEngine;

/// <summary>
/// 每個State的Parameter
/// </summary>
public class PuzzleStateParameter
{
    
}
//State Pattern - 子類別繼承此
public class PuzzlePanelBaseState
{
    protected PuzzlePanel puzzlePanel;

    public PuzzlePanel.State State { get; private set; }

    protected PiecePool piecePool { get { return puzzlePanel.Pool; } }

    public PuzzlePanelBaseState (PuzzlePanel.State state, PuzzlePanel puzzlePanel)
    {
        this.State = state;
        this.puzzlePanel = puzzlePanel;
    }

    public virtual void Update()
    {

    }

    public virtual void Enter(PuzzleStateParameter para)
    {

    }

    public virtual void Quit()
    {

    }

    public virtual PuzzlePanel.State GetNextState(out PuzzleStateParameter para)
    {
        para = null;
        return State;
    }
}
