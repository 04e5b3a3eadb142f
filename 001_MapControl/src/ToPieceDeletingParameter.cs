/*
 * Carries the matches to be cleared into the deleting state.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToPieceDeletingParameter : PuzzleStateParameter
{
    
    public List<MatchingData> MatchingDatas = new List<MatchingData>();
}
