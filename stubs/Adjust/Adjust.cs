// Stand-in for the Adjust attribution SDK (namespace com.adjust.sdk): it accepts tracked events and sends
// nothing; each is logged.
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
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Debug.Log("Adjust: track event " + adjustEvent.EventToken);
        }
    }
}
