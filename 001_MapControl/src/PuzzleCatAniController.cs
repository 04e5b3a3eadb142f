/*
 * Picks the Live2D animation for a puzzle situation through Live2DCharaManager.Instance, which
 * Init must already have set.
 */
using Base;
using Live2D.Cubism.Core;

public class PuzzleCatAniController
{
    public enum Situation
    {
        PuzzleStart,
        PuzzleLose,
        PuzzleWin,
        SkillReady,
        UseSkill,
        OnUseSkillOver,
    }

    Situation last = Situation.PuzzleStart;
    public static void Play( Situation situation )
    {
        // Each situation plays the idle state with a 0.1 second cross-fade, and the null charaID
        // keeps the loaded model.
        switch( situation )
        {
            
           
            case Situation.PuzzleStart:
            Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_Idle,null,0.1f);
            break;

            default:
            Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_Idle,null,0.1f);
            break;

        }
    }
}
