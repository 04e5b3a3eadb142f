// Stand-in for the Vungle ads SDK, with one blank advert always at hand. It answers on later frames
// through its events, as the SDK does: init raises onInitializeEvent and caches the app's auto-cached
// placement (adPlayableEvent true for it), loadAd makes the placement asked for ready the same way,
// and playAd plays a ready placement: onAdStartedEvent on the next frame, onAdFinishedEvent for a view
// watched to its end one second of game time later (the placement must be loaded again). A placement
// that is not ready does not play: the SDK logs so and the advert closes unwatched.
using System;
using System.Collections;
using System.Collections.Generic;
using SdkStandIns;
using UnityEngine;

public static class Vungle
{
    /// <summary>The placement the SDK caches by itself at init.</summary>
    public const string AutoCachedPlacement = "DEFAULT_AUTO_CACHED";
    const float AdSeconds = 1f;

    public static event Action onInitializeEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string> onAdStartedEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string> onLogEvent;

    static readonly HashSet<string> ready = new HashSet<string>();

    public static void init(string appId)
    {
        SdkClock.NextFrame(() =>
        {
            if (onInitializeEvent != null) onInitializeEvent();
            loadAd(AutoCachedPlacement);
        });
    }

    public static void loadAd(string placementId)
    {
        SdkClock.NextFrame(() =>
        {
            ready.Add(placementId);
            if (adPlayableEvent != null) adPlayableEvent(placementId, true);
        });
    }

    public static void playAd(string placementId)
    {
        SdkClock.Run(Play(placementId));
    }

    static IEnumerator Play(string placementId)
    {
        yield return null;
        if (!ready.Remove(placementId))
        {
            if (onLogEvent != null) onLogEvent("No advert available for placement " + placementId);
            if (onAdFinishedEvent != null) onAdFinishedEvent(placementId, new AdFinishedEventArgs());
            yield break;
        }
        if (onAdStartedEvent != null) onAdStartedEvent(placementId);
        yield return new WaitForSeconds(AdSeconds);
        if (onAdFinishedEvent != null) onAdFinishedEvent(placementId, new AdFinishedEventArgs { IsCompletedView = true });
    }
}

public class AdFinishedEventArgs
{
    /// <summary>Whether the advert was watched to its end.</summary>
    public bool IsCompletedView { get; internal set; }
}
