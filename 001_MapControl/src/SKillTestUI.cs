/*
 * Declares Init, a skill click handler and a text updater, each with an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class SKillTestUI : MonoBehaviour
{
    public void Init()
    {

    }

    public void OnClick_SkillBtn(int skillID)
    {
    }

    private void UpdateSkillBtnText(int selectSkillID)
    {
    }
}
