using UnityEngine;

/// <summary>
/// Local notifications while the game is in the background: set when the app is suspended, cleared
/// when it starts or comes back. The game has no notification plug-in here, so they are only logged.
/// </summary>
public class LocalPushManager : SingletonBase<LocalPushManager>
{
    public void OnAppStart()
    {
        Debug.Log("LocalPush : clear all");
    }

    public void OnSuspend()
    {
        Debug.Log("LocalPush : schedule");
    }

    public void OnResume()
    {
        Debug.Log("LocalPush : clear all");
    }
}
