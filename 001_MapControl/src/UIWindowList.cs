using System.Collections.Generic;

/// <summary>
/// Windows kept in Resources ("UI/" + name) when the others come from asset bundles: those opened before
/// the bundles are fetched (title and loading scenes).
/// </summary>
public static class UIWindowList
{
    public static readonly List<string> LocalUIWindowNames = new List<string>
    {
        "TitleMainWindow",
        "TitleMenuWindow",
        "TitleAgreeTermsWindow",
        "TitleSucceedDataWindow",
        "TitleTransferDataWindow",
        "TitleTransferMailInputWindow",
        "SexSelectWindow",
        "LoadingMainWindow",
        "TextWindow",
        "AgeConfirmWindow",
        "WebViewWindow",
    };
}
