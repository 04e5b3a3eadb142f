using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A web page over the game: shows its title and hands the address to the device's browser (there is
/// no in-app web view here); closing returns to the game.
/// </summary>
public class WebViewWindow : WindowBase
{
    [SerializeField] private Text txtTitle;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        ToWebViewWindowPara para = p as ToWebViewWindowPara;
        txtTitle.text = para.Title;
        Application.OpenURL(para.Url);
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
