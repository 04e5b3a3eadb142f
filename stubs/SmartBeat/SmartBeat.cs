// Stand-in for the SmartBeat crash-reporting SDK (class SmartBeat in namespace SmartBeat): it accepts the
// calls and reports nothing; init and pause changes are logged.
using UnityEngine;

namespace SmartBeat
{
    public static class SmartBeat
    {
        public static void init(string appKey, bool enabled)
        {
            Debug.Log("SmartBeat: init, enabled " + enabled);
        }

        public static void enableScreenshot()
        {
        }

        public static void enableLog()
        {
        }

        public static void enableDebugLog(string tag)
        {
        }

        public static void enableLogRedirect(string tag)
        {
        }

        public static void onPause(bool pause)
        {
            Debug.Log("SmartBeat: pause " + pause);
        }
    }
}
