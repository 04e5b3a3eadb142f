/*
 * Decides whether the board has anything to clear. Enter uses the matches handed over from a swap,
 * or scans the whole board when that list is empty, as it is after falling. Any match sends the
 * list on to PieceDeleting; otherwise play returns to WaitingInput.
 */
using System.Collections.Generic;

public class PieceMatchingState : PuzzlePanelBaseState
{
    private ToPieceMatchingParameter toPMPara;
    List<MatchingData> md = new List<MatchingData>();


    public PieceMatchingState(PuzzlePanel puzzlePanel) : base(PuzzlePanel.State.PieceMatching, puzzlePanel)
    {

    }

    public override void Enter(PuzzleStateParameter para)
    {
        this.toPMPara = para as ToPieceMatchingParameter;
        if (toPMPara.MatchingDatas.Count == 0)
        {
            MatchingFinder findMatch = new MatchingFinder(puzzlePanel.Pool);
            md = findMatch.GetAllMatching();
        }
        else
            md = toPMPara.MatchingDatas;
    }

    public override void Update()
    {

    }

    public override void Quit()
    {

    }

    public override PuzzlePanel.State GetNextState(out PuzzleStateParameter para)
    {
        para = null;
        if (md.Count > 0)
        {
            para = new ToPieceDeletingParameter() { MatchingDatas = md };
            return PuzzlePanel.State.PieceDeleting;
        }

        return PuzzlePanel.State.WaitingInput;

    }
}
