using UnityEngine;

/// <summary>
/// What the back button does to the newest window (BaseUIManager.Update); OnClickBackButton runs after it.
/// </summary>
public enum ActionByBackButton
{
    None,
    Close,
    Quit
}

/// <summary>
/// Base of every window opened through BaseUIManager.Open.
/// Opening: the window joins the manager's open list, OnOpen and OnOpenBeforeAni run at once, the open
/// animation plays (at once), then, as soon as isWaitingData is clear, IsOpen is set and OnOpenAniEnd runs.
/// Closing (once, however often CloseWindow is called): OnClose and the parameter's OnClose, the close
/// animation (it ends on the next timer step; the window stays in the open list till then), then
/// OnCloseAniEnd, whose base leaves the open list, runs the parameter's OnCloseAniEnd and destroys the
/// window. The hooks hold no steps of their own, so an override that skips its base loses nothing but the
/// base OnCloseAniEnd.
/// </summary>
public class WindowBase : MonoBehaviour
{
    public BaseUIManager.UICanvas ParentCanvas;
    public bool IsCanOpenMultiple;
    public bool IsCanCloseByBackButton = true;
    public ActionByBackButton actionByBackButton;

    /// <summary>
    /// Set while a data request started in OnOpenBeforeAni runs; OnReceiveDataFromServer clears it.
    /// </summary>
    protected bool isWaitingData;

    private WindowParameter windowParameter;
    private BaseUIManager manager;
    private bool isAniPlayed;
    private bool isClosing;
    private bool isClosed;

    public string WindowName
    {
        get { return GetType().ToString(); }
    }

    public bool IsOpen { get; private set; }

    public void OpenWindow(WindowParameter p)
    {
        windowParameter = p;
        manager = GetComponentInParent<BaseUIManager>();
        if (manager == null)
        {
            manager = BaseUIManager.Instance;
        }
        manager.AddWindow(this);

        OnOpen(p);
        OnOpenBeforeAni(p);

        isAniPlayed = true;
        TryEndOpen();
    }

    public void CloseWindow()
    {
        if (isClosing)
            return;
        isClosing = true;

        OnClose(windowParameter);
        if (windowParameter != null && windowParameter.OnClose != null)
        {
            windowParameter.OnClose();
        }

        // The close animation ends on the next timer step; a window destroyed before then never ends it.
        StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0f, delegate {
            if (this == null)
                return;
            IsOpen = false;
            OnCloseAniEnd();
        });
    }

    public void Hide(bool isHide)
    {
        gameObject.SetActive(!isHide);
    }

    protected void OnReceiveDataFromServer()
    {
        isWaitingData = false;
        TryEndOpen();
    }

    private void TryEndOpen()
    {
        if (!isAniPlayed || isWaitingData || isClosing || IsOpen)
            return;

        IsOpen = true;
        OnOpenAniEnd();
    }

    protected virtual void OnOpen(WindowParameter p)
    {
    }

    protected virtual void OnOpenBeforeAni(WindowParameter p)
    {
    }

    public virtual void OnOpenAniEnd()
    {
    }

    protected virtual void OnClose(WindowParameter p)
    {
    }

    public virtual void OnCloseAniEnd()
    {
        if (isClosed)
            return;
        isClosed = true;

        LeaveManager();
        if (windowParameter != null && windowParameter.OnCloseAniEnd != null)
        {
            windowParameter.OnCloseAniEnd();
        }
        Destroy(gameObject);
    }

    public virtual void OnClickBackButton()
    {
    }

    public virtual void OnClickBackButtonCantUse()
    {
    }

    /// <summary>
    /// A window destroyed without closing (a scene change, ADVManager) leaves the open list too.
    /// </summary>
    protected virtual void OnDestroy()
    {
        LeaveManager();
    }

    private void LeaveManager()
    {
        if (manager != null && manager.NowOpenWindows != null)
        {
            manager.NowOpenWindows.Remove(this);
        }
    }
}
