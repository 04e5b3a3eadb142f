/*
 * A window parameter that carries a single text string.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToEnemySkillWindow : WindowParameter
{
	public string Text;
}
