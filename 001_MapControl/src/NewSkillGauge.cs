using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skill gauge on the skill button: counts skill points up to the skill's SkillGauge and shows
/// the fill; the max mark stays on from OnMax until the skill is used.
/// </summary>
public class NewSkillGauge : MonoBehaviour
{
    [SerializeField]
    private Image gauge;

    [SerializeField]
    private GameObject maxMark;

    private int maxPoints;
    private int nowPoints;

    public void Init(int maxPoints)
    {
        this.maxPoints = maxPoints;
        nowPoints = 0;
        maxMark.SetActive(false);
        Refresh();
    }

    /// <summary>
    /// Adds points (0 only refreshes); the gauge stops at its max.
    /// </summary>
    public void UpdateGauge(int add)
    {
        nowPoints = Mathf.Clamp(nowPoints + add, 0, maxPoints);
        Refresh();
    }

    public bool IsMax()
    {
        return maxPoints > 0 && nowPoints >= maxPoints;
    }

    public void OnMax()
    {
        maxMark.SetActive(true);
    }

    /// <summary>
    /// The skill starts: the gauge shows empty while it runs.
    /// </summary>
    public void OnUseSkill()
    {
        maxMark.SetActive(false);
        gauge.fillAmount = 0f;
    }

    public void ResetWhenUseSkill()
    {
        nowPoints = 0;
        Refresh();
    }

    private void Refresh()
    {
        gauge.fillAmount = maxPoints > 0 ? (float)nowPoints / maxPoints : 0f;
    }
}
