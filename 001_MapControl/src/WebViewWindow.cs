using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A web page over the game: its title, and the page in an in-app web view, until closed.
/// </summary>
public class WebViewWindow : WindowBase
{
    [SerializeField] private Text txtTitle;
    [SerializeField] private WebViewObject webView;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        ToWebViewWindowPara para = p as ToWebViewWindowPara;
        txtTitle.text = para.Title;
        webView.Init();
        webView.LoadURL(para.Url);
        webView.SetVisible(true);
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }
}


public class ToWebViewWindowPara : WindowParameter
{
    public string Title;
    public string Url;

    public ToWebViewWindowPara(string title, string url)
    {
        Title = title;
        Url = url;
    }
}
