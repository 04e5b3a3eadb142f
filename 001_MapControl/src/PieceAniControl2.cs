/*
 * Drives a piece's Animator through its integer AniSwitch parameter, set from the Ani value. After
 * each animation's end event it switches back to Default. Once Default ends, it disables the
 * Animator and restores the scale. Play re-enables the Animator.
 */
using UnityEngine;

public class PieceAniControl2 : MonoBehaviour {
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
    private NoParameterDel onAniEnd;
    private Animator _animator;
    private int AniSwitchHash;
    private int AniSwitch;
    private Vector3 defScale;

    public void Init () {
        _animator = GetComponent<Animator> ();
        defScale = Vector3.one;
        // Returns at once, since AniSwitch starts at 0, which equals Default, so running before
        // the hash is set has no effect.
        Play(Ani.Default, null);
        AniSwitchHash = Animator.StringToHash("AniSwitch");
    }

    public void Play (Ani ani, NoParameterDel onAniEnd) {
        // Repeating the current value is ignored, and the stored callback is kept.
        if (AniSwitch == (int)ani)
            return;
        if (!_animator.enabled) {
            _animator.enabled = true;
        }
        this.onAniEnd = onAniEnd;
        _animator.SetInteger(AniSwitchHash, (int)ani);
        AniSwitch = (int)ani;
    }

    void OnCallbackAniEnd () {
        if (onAniEnd != null) {
            onAniEnd ();
            onAniEnd = null;
        }
        // The end of a non-default animation returns to Default. The end of Default then disables
        // the Animator and, 0.01 s later, puts the local scale back to defScale.
        if (AniSwitch != (int)Ani.Default){
            Play(Ani.Default, null);
        } else if(_animator != null && _animator.enabled){
            _animator.enabled = false;

            StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.01f, () => {
                _animator.transform.localScale = defScale;
            });
        }
    }
}
