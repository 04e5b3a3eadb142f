/*
 * Holds the callback the star shortage window runs after its close animation, unless the close
 * button has replaced the parameter.
 */
using UnityEngine;

public class ToStarShortageWindowPara : WindowParameter
{
    public NoParameterDel OnCloseGoPuzzleAniEnd;
}
