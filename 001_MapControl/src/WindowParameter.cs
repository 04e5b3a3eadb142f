/// <summary>
/// What a window is opened with; the To*Para classes add their own values. OnClose runs when closing
/// starts, OnCloseAniEnd after the close animation.
/// </summary>
public class WindowParameter
{
    public NoParameterDel OnClose;
    public NoParameterDel OnCloseAniEnd;

    /// <summary>
    /// Whether the open animation plays; windows open at once here, so nothing reads it.
    /// </summary>
    public bool IsPlayOpenAni = true;

    public WindowParameter()
    {
    }

    public WindowParameter(bool isPlayOpenAni)
    {
        IsPlayOpenAni = isPlayOpenAni;
    }
}
