/*
 * Connects Vungle ad events to game state and sound, then initializes the SDK. If setup is already
 * done, Setup registers nothing and returns LOAD. Otherwise it registers its handlers, calls Init
 * and returns INIT. The static IsLoadedOnce flag keeps only the first successful ready event until
 * ResetOnceFlag clears it.
 */
using UnityEngine;

public class VungleSetup
{
    public enum State
    {
        INIT,
        LOAD,
    }

    public static bool IsLoadedOnce { get; private set; }

    public void ResetOnceFlag()
    {
        IsLoadedOnce = false;
    }

    public State Setup()
    {
        if (VungleUtil.Instance.IsSetupDone())
        {
            return State.LOAD;
        }

        VungleUtil.Instance.SetupOnAdReadyEvent((id, status) =>
        {
            Debug.Log("<color=green>READY:" + id + ":" + status + "</color>");
            if (status)
            {
                // Later ready events are ignored until the flag is reset, so PreparedID keeps the
                // first ready placement.
                if (IsLoadedOnce)return;
                IsLoadedOnce = true;
                VungleUtil.IsAdPrepared = status;
                VungleUtil.PreparedID = id;
            }
        });

        VungleUtil.Instance.SetupOnAdStartedEvent(id =>
        {
            SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.Mute(true);
        });
        VungleUtil.Instance.SetupOnAdFinishedEvent((id, args) =>
        {
            SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.Mute(false);
            VungleUtil.IsAdPrepared = false;
            VungleUtil.PreparedID = string.Empty;

            // OnAdViewed fires only for a completed view, and it is cleared afterwards so each
            // assignment runs at most once.
            if (args.IsCompletedView && VungleUtil.OnAdViewed != null)
            {
                VungleUtil.OnAdViewed();
                VungleUtil.OnAdViewed = null;
            }
        });
        VungleUtil.Instance.SetupOnInitializedEvent(() =>
        {
        });
        VungleUtil.Instance.SetupOnLogEvent(log =>
        {
            Debug.Log("<color=green>Vungle:" + log + "</color>");
        });
        VungleUtil.Instance.Init();
        return State.INIT;
    }

    public void Load()
    {
        VungleUtil.Instance.Load("YOUR_VUNGLE_PLACEMENT_ID");
    }
}
