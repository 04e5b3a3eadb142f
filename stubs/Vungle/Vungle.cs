// Stand-in for the Vungle ads SDK. There is no ad network, so no advert is ever available; the SDK answers
// on a later frame through its events: init raises onInitializeEvent, loadAd raises adPlayableEvent with
// false, and playAd logs that nothing can play and raises onAdFinishedEvent for a view not completed (the
// ad closed). onAdStartedEvent is never raised, as no ad starts.
using System;
using SdkStandIns;

public static class Vungle
{
    public static event Action onInitializeEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string> onAdStartedEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string> onLogEvent;

    public static void init(string appId)
    {
        SdkClock.NextFrame(() =>
        {
            if (onInitializeEvent != null) onInitializeEvent();
        });
    }

    public static void loadAd(string placementId)
    {
        SdkClock.NextFrame(() =>
        {
            if (adPlayableEvent != null) adPlayableEvent(placementId, false);
        });
    }

    public static void playAd(string placementId)
    {
        SdkClock.NextFrame(() =>
        {
            if (onLogEvent != null) onLogEvent("No advert available for placement " + placementId);
            if (onAdFinishedEvent != null) onAdFinishedEvent(placementId, new AdFinishedEventArgs());
        });
    }
}

public class AdFinishedEventArgs
{
    /// <summary>Whether the advert was watched to its end.</summary>
    public bool IsCompletedView { get; internal set; }
}
