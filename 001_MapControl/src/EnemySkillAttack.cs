/*
 * Plays an enemy attack skill as a timed coroutine: fires the attack callback, then the delete
 * callback, then pauses briefly.
 */
using System.Collections;
using UnityEngine;

public class EnemySkillAttack : EnemySkillLogicBase {
  public NoParameterDel OnAttack;
  public EnemySkillAttack(PuzzlePanel puzzlePanel, EnemyData data) : base(puzzlePanel, data) {}

  /// <summary>
  /// Takes about 2.1 seconds in all (0.5 + 1.3 + 0.3); a null callback is skipped.
  /// </summary>
  public override IEnumerator UseSkill(NoParameterDel onDelete) {
    yield return new WaitForSeconds(0.5f);
    if (OnAttack != null) {
      OnAttack();
    }
    yield return new WaitForSeconds(1.3f);
    if (onDelete != null) {
      onDelete();
    }
    yield return new WaitForSeconds(0.3f);
  }

}
