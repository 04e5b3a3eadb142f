/*
 * Asks the user to accept the terms on the title screen; links open the terms and privacy pages in
 * a WebViewWindow. Agree and disagree both close the window and leave their follow-up in
 * newOnCloseAniEnd, which OnCloseAniEnd runs before the base handler. Agree records acceptance in
 * LocalData and calls the caller's callback; disagree opens a notice window.
 */
using UnityEngine;
using UIDefine;
using UnityEngine.UI;

public class TitleAgreeTermsWindow : WindowBase
{
    #region 定数

    private const string TITLE_PRIVACY = "プライバシーポリシー";

    private const string TITLE_DISAGREE = "タイトルに戻る";
    private const string TEXT_DISAGREE =
        "利用規約に同意されてい\nないため、ご利用いただ\nけません";
    
    #endregion
    
    protected NoParameterDel m_OnClickAgree;

    private NoParameterDel newOnCloseAniEnd;
    
    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        m_OnClickAgree = (p as ToAgreeTermsPara).OnClickAgree;
    }

    public void OnClick_Terms()
    {
        var para = new ToWebViewWindowPara("利用規約", 
            GlobalSettings.GetStaticPageURL(WebViewKind.Kiyaku));
        TitleUIManager.Instance.Open<WebViewWindow>(para);
    }
    
    public void OnClick_Privacy()
    {
        var para = new ToWebViewWindowPara(TITLE_PRIVACY, 
            GlobalSettings.GetStaticPageURL(WebViewKind.Privacy));
        TitleUIManager.Instance.Open<WebViewWindow>(para);
    }

    public void OnClick_Agree()
    {
        newOnCloseAniEnd = () =>
        {
            // The flag is saved before the callback runs, so the callback already sees the terms
            // as accepted.
            LocalData.IsAgreeTerms = true;
            if (m_OnClickAgree != null)
            {
                m_OnClickAgree();
            }
        };
        CloseWindow();
    }

    public void OnClick_Disagree()
    {
        newOnCloseAniEnd = () =>
        {
            var para = new ToTextWindowPara(TITLE_DISAGREE, 
                TEXT_DISAGREE, TextWindowType.ButtonOK);
            TitleUIManager.Instance.Open<TextWindow>(para);
        };
        CloseWindow();
    }

    public override void OnCloseAniEnd()
    {
        if (newOnCloseAniEnd != null)
        {
            newOnCloseAniEnd();
        }
        base.OnCloseAniEnd();
    }

    public override void OnClickBackButton()
    {
        // The back button counts as disagreeing.
        OnClick_Disagree();
        base.OnClickBackButton();
    }
}


public class ToAgreeTermsPara : WindowParameter
{
    public NoParameterDel OnClickAgree;

    public ToAgreeTermsPara(NoParameterDel onClickAgree)
    {
        OnClickAgree = onClickAgree;
    }
}
