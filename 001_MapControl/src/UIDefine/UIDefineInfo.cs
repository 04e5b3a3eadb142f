namespace UIDefine
{
    /// <summary>
    /// TitleAgreeTermsWindow imports this namespace; the UI names it uses (TextWindowType and the like) are
    /// global, so nothing else lives here.
    /// </summary>
    public static class UIDefineInfo
    {
    }
}
