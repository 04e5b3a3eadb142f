/*
 * Title menu offering data transfer, cache clearing and the terms page. Transfer and cache set
 * m_NewOnCloseAniEnd and close, so their next window opens from OnCloseAniEnd after this one has
 * closed; terms opens on top without closing.
 */
using UnityEngine;

public class TitleMenuWindow : WindowBase
{
    /// <summary>
    /// Set by a button before CloseWindow; it stays null when the window closes through
    /// OnClick_Close, so nothing follows.
    /// </summary>
    protected NoParameterDel m_NewOnCloseAniEnd;

    #region


    private const string TITLE_IN_COMMON = "キャッシュクリア";
    private const string TEXT_IN_COMMON_CHECK = "本当にクリアしますか？";
    private const string TEXT_IN_CONMMON_DONE = "キャッシュをクリアしました";

    #endregion

    public const string TITLE_TERMS = "利用規約";
    
    public void OnClick_Close()
    {
        CloseWindow();
    }

    public void OnClick_Transfer()
    {
        m_NewOnCloseAniEnd = () =>
        {
            TitleUIManager.Instance.Open<TitleTransferDataWindow>();

        };
        CloseWindow();
    }

    public void OnClick_Cache()
    {
        m_NewOnCloseAniEnd = () =>
        {
            // Type 1 is the yes/no layout; Unity's Caching.ClearCache runs only from its OK
            // callback, followed by a type 0 notice.
            var para = new ToTextWindowPara(TITLE_IN_COMMON,
                TEXT_IN_COMMON_CHECK, 1, () =>
                {
                    Caching.ClearCache();
                    Debug.Log("Cache Clear");
                    CacheClear();
                });
            TitleUIManager.Instance.Open<TextWindow>(para);
        };
        CloseWindow();
    }

    public void OnClick_Terms()
    {
        var para = new ToWebViewWindowPara(TITLE_TERMS,GlobalSettings.GetStaticPageURL(WebViewKind.Kiyaku));
        TitleUIManager.Instance.Open<WebViewWindow>(para);
    }

    private void CacheClear()
    {
        var para = new ToTextWindowPara(TITLE_IN_COMMON, 
            TEXT_IN_CONMMON_DONE, 0);
        TitleUIManager.Instance.Open<TextWindow>(para);
    }

    public override void OnCloseAniEnd()
    {
        if (m_NewOnCloseAniEnd != null)
        {
            m_NewOnCloseAniEnd();
        }
        base.OnCloseAniEnd();
    }
}
