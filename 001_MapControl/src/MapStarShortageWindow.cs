/*
 * Shows a star shortage notice. Close discards the caller's callback, while continue keeps it so
 * that it runs after the close animation ends.
 */
using UnityEngine;

public class MapStarShortageWindow : WindowBase
{
    ToStarShortageWindowPara newPara;


    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);

        newPara = p as ToStarShortageWindowPara;
    }


    public void OnClick_Close()
    {
        // Replacing the parameter drops OnCloseGoPuzzleAniEnd, so OnCloseAniEnd has nothing to
        // invoke.
        newPara = new ToStarShortageWindowPara();
        CloseWindow();
    }

    /// <summary>
    /// 挑戦ボタン押下時
    /// </summary>
    public void OnClick_Continue()
    {
        CloseWindow();
    }


    public override void OnCloseAniEnd()
    {
        base.OnCloseAniEnd();

        if (newPara.OnCloseGoPuzzleAniEnd != null)
        {
            newPara.OnCloseGoPuzzleAniEnd();
        }
    }
}
