/*
 * Plays a piece's clips through the legacy Animation component, cross-fading to the clip mapped
 * from each Ani value. It runs one completion callback when OnCallbackAniEnd fires. Init must be
 * called first, or Play does nothing.
 */
using UnityEngine;

public class PieceAniControl : MonoBehaviour {
    public enum Ani {
        Default,
        TouchDown,
        MoveHorizontal,
        MoveHorizontal_Return,
        MoveVertical,
        MoveVertical_Return,
        CannotMove_Up = 10,
        CannotMove_Down,
        CannotMove_Left,
        CannotMove_Right,
        Fall,
        TreasureBoxHit = 30,
    }
    private Animation _animation;
    private Ani nowAni;

    public void Init () {
        _animation = GetComponent<Animation> ();
    }

    public void Play (Ani ani, NoParameterDel onAniEnd = null) {                
        // && binds tighter than ||, so Play returns when Init has not run, or when the same
        // animation is current and is not a CannotMove one.
        if (_animation == null || nowAni == ani && !IsCanPlayAgain (ani))
            return;
        // A new Play replaces any callback still pending.
        this.onAniEnd = onAniEnd;
        _animation.CrossFade (PuzzleDataManager.Instance.PieceAniNames [ani], 0.05f);
        nowAni = ani;
    }

    private NoParameterDel onAniEnd;
    void OnCallbackAniEnd () {
        // The callback runs once and is cleared, so a repeated end event does not fire it again.
        if (onAniEnd != null) {
            onAniEnd ();
            onAniEnd = null;
        }
    }

    /// <summary>
    /// 同樣的動畫是否可以連著播 例如CannotMove
    /// </summary>
    private bool IsCanPlayAgain (Ani ani) {
        if (ani == Ani.CannotMove_Down ||
            ani == Ani.CannotMove_Up ||
            ani == Ani.CannotMove_Left ||
            ani == Ani.CannotMove_Right)
            return true;
        return false;
    }
}
