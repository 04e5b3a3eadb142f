/*
 * Carries matches into PieceMatchingState; an empty list means scan the whole board.
 */
using System.Collections.Generic;

public class ToPieceMatchingParameter : PuzzleStateParameter
{
    public List<MatchingData> MatchingDatas = new List<MatchingData>();
}
