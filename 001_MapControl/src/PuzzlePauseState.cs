/// <summary>
/// Holds play paused for a set time. Enter keeps the parameter only if it is a
/// ToPauseStateParameter, and Update subtracts frame time while Time is positive. Once Time is
/// below zero, GetNextState returns its NextState, and Quit calls OnStateEnd. Without a parameter
/// the state never leaves on its own.
/// </summary>
public class PuzzlePauseState : PuzzlePanelBaseState
{
    public PuzzlePauseState(PuzzlePanel puzzlePanel) : base(PuzzlePanel.State.Pause, puzzlePanel)
    {
    }

    private ToPauseStateParameter para;

    public override void Enter(PuzzleStateParameter para)
    {
        if (para != null && para is ToPauseStateParameter)
            this.para = para as ToPauseStateParameter;
        base.Enter(para);
    }

    public override void Update()
    {
        if(para!=null&&para.Time>0) para.Time -= UnityEngine.Time.deltaTime;
        base.Update();
    }

    public override void Quit()
    {
        if (para != null && para.OnStateEnd != null) 
            para.OnStateEnd();
        base.Quit();
    }

    public override PuzzlePanel.State GetNextState(out PuzzleStateParameter para)
    {
        para = null;

        if (this.para != null && this.para.Time < 0) return this.para.NextState;

        return State;
    }
}

public class ToPauseStateParameter : PuzzleStateParameter
{
    public NoParameterDel OnStateEnd;
    public float Time = -1;
    public PuzzlePanel.State NextState = PuzzlePanel.State.PieceDeleting;

    public ToPauseStateParameter(float time, PuzzlePanel.State nextState, NoParameterDel onStateEnd)
    {
        // A time of 0.5 counts down over about half a second until it drops below zero.
        Time = time;
        NextState = nextState;
        OnStateEnd = onStateEnd;
    }
}
