using UnityEngine;

/// <summary>
/// Second step of the shop's age check, for players who said they are under 20: they may buy only
/// with a guardian's consent. The answer is handed to the caller after the close animation; closing
/// any other way answers no.
/// </summary>
public class AgeConfirmWindow : WindowBase
{
    private BoolParameterDel m_OnAnswer;
    private bool m_Answer;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        m_OnAnswer = (p as ToAgeConfirmWindowPara).OnAnswer;
    }

    public void OnClick_Yes()
    {
        m_Answer = true;
        CloseWindow();
    }

    public void OnClick_No()
    {
        CloseWindow();
    }

    public override void OnCloseAniEnd()
    {
        if (m_OnAnswer != null)
        {
            m_OnAnswer(m_Answer);
        }
        base.OnCloseAniEnd();
    }
}


public class ToAgeConfirmWindowPara : WindowParameter
{
    public BoolParameterDel OnAnswer;

    public ToAgeConfirmWindowPara(BoolParameterDel onAnswer)
    {
        OnAnswer = onAnswer;
    }
}
