using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Banner with the name of a skill; it closes itself CloseTime seconds after it is open.
/// </summary>
public class EnemySkillWindow : WindowBase
{
    [SerializeField]
    private Text text;

    public float CloseTime = 1.5f;

    protected override void OnOpen(WindowParameter p)
    {
        text.text = (p as ToEnemySkillWindow).Text;
    }

    private void Update()
    {
        if (IsOpen && CloseTime > 0f)
        {
            CloseTime -= Time.deltaTime;
            if (CloseTime <= 0f)
            {
                CloseWindow();
            }
        }
    }
}
