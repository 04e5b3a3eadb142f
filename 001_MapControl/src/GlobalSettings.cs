using System;

/// <summary>
/// Addresses of the game's web pages. The pages for a player carry the encrypted user id.
/// </summary>
public static class GlobalSettings
{
    private const string WEB_ROOT = "https://web.game-assets.example/";

    /// <summary>Kiyaku, Privacy, Tokushoho, Sikinkessai.</summary>
    public static string GetStaticPageURL(WebViewKind kind)
    {
        return WEB_ROOT + "static/" + kind.ToString().ToLower() + ".html";
    }

    /// <summary>News, Support, InvaitationTwitter.</summary>
    public static string GetWebPageURL(WebViewKind kind, string cryptedUserId)
    {
        return WEB_ROOT + kind.ToString().ToLower() + "?uid=" + Uri.EscapeDataString(cryptedUserId ?? string.Empty);
    }

    public static string GetEventWebPageURL(string cryptedUserId, int eventId)
    {
        return WEB_ROOT + "event?uid=" + Uri.EscapeDataString(cryptedUserId ?? string.Empty) + "&event_id=" + eventId;
    }
}

public enum WebViewKind
{
    Kiyaku,
    Privacy,
    Tokushoho,
    Sikinkessai,
    News,
    Support,
    InvaitationTwitter,
}
