/*
 * Title-screen window whose buttons open the mail input window or start a Twitter or Facebook
 * connection with TypeTransfer.Succeed.
 */
using UnityEngine;

public class TitleSucceedDataWindow : WindowBase
{
    private SNSConnect connect;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        // The SNS buttons use this instance, so they need the window to have opened first.
        connect = new SNSConnect();
        connect.Init(null);
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }

    public void OnClick_Address()
    {
        TitleUIManager.Instance.Open<TitleTransferMailInputWindow>();
    }

    public void OnClick_Twitter()
    {
        connect.TwitterConnect(TypeTransfer.Succeed, null);
    }

    public void OnClick_Facebook()
    {
        connect.FacebookConnect(TypeTransfer.Succeed, null);
    }
}
