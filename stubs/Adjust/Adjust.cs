// Stand-in for the Adjust attribution SDK (namespace com.adjust.sdk): it sends nothing; it records each
// tracked event's token in Tracked and logs it.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            EventToken = eventToken;
        }

        public string EventToken { get; private set; }
    }

    public static class Adjust
    {
        /// <summary>The tokens of the events tracked, in order.</summary>
        public static readonly List<string> Tracked = new List<string>();

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Tracked.Add(adjustEvent.EventToken);
            Debug.Log("Adjust: track event " + adjustEvent.EventToken);
        }
    }
}
