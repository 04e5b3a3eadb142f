using System;
using UnityEngine;

/// <summary>
/// Rewarded video adverts through the Vungle SDK. The handlers given to Setup* are passed on to the
/// SDK's events; IsSetupDone turns true with Init, so they are registered once a session.
/// PreparedID is the placement last reported ready; OnAdViewed is the reward waiting for a completed
/// view (VungleSetup runs and clears it).
/// </summary>
public class VungleUtil : SingletonDontDestroyMonoBehaviour<VungleUtil>
{
    private const string APP_ID = "YOUR_VUNGLE_APP_ID";

    public static bool IsAdPrepared;
    public static string PreparedID = string.Empty;
    public static NoParameterDel OnAdViewed;

    private bool isSetupDone;

    public bool IsSetupDone()
    {
        return isSetupDone;
    }

    public void SetupOnAdReadyEvent(Action<string, bool> onReady)
    {
        Vungle.adPlayableEvent += onReady;
    }

    public void SetupOnAdStartedEvent(Action<string> onStart)
    {
        Vungle.onAdStartedEvent += onStart;
    }

    public void SetupOnAdFinishedEvent(Action<string, AdFinishedEventArgs> onFinish)
    {
        Vungle.onAdFinishedEvent += onFinish;
    }

    public void SetupOnInitializedEvent(Action onInitialized)
    {
        Vungle.onInitializeEvent += onInitialized;
    }

    public void SetupOnLogEvent(Action<string> onLog)
    {
        Vungle.onLogEvent += onLog;
    }

    public void Init()
    {
        Vungle.init(APP_ID);
        isSetupDone = true;
    }

    public void Load(string placementId)
    {
        Vungle.loadAd(placementId);
    }

    public void Play(string placementId)
    {
        Vungle.playAd(placementId);
    }
}
